// Stand-in for the maker's WELVAVEX.Common.Utilities.Helpers library, which no registry serves.
using System.IO;

namespace WELVAVEX.Common.Utilities.Helpers
{
    public static class FileHelpers
    {
        /// <summary>
        /// True when the path's last part is a name that a file can have: not blank, no character
        /// that this system forbids in a file name, and not ending in a dot or a space, which
        /// Windows drops.
        /// </summary>
        public static bool ValidateBaseFileName(string path)
        {
            string name = Path.GetFileName(path);
            return !string.IsNullOrWhiteSpace(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && !name.EndsWith(".") && !name.EndsWith(" ");
        }
    }
}
