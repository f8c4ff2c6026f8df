// Stand-in: the program's own Licensor is not part of this source. This one decodes nothing and
// hands its argument back unchanged.
namespace Obtanix.Sat
{
    internal static class Licensor
    {
        internal static string Xor(string text)
        {
            return text;
        }
    }
}
