namespace Obtanix.Sat
{
    /// <summary>
    /// Strings of the program. The two error entries are placeholders that hold their own names.
    /// </summary>
    internal static class Resources
    {
        internal const string Extension_AEF = ".aef";
        internal const string Error_File_Requires_New = "Error_File_Requires_New";
        internal const string Error_Unknown_Signature = "Error_Unknown_Signature";
    }
}
