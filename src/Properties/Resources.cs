using System.IO;

namespace Obtanix.Sat.Properties
{
    /// <summary>
    /// Resources embedded in the program.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Gets the root certificate (PEM) that must have signed every AEF certificate.
        /// </summary>
        internal static string melvavel_cacert
        {
            get
            {
                using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Obtanix.Sat.Properties.melvavel_cacert.pem"))
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
