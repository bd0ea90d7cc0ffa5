using System.Text.RegularExpressions;

namespace KewlStuff.Misc
{
    public static class FindFilesPatternToRegex
    {
        /// <summary>
        /// A file pattern such as "*.mkv" as a regex on the whole name, ignoring case: * stands for
        /// any run of characters and ? for one.
        /// </summary>
        public static Regex Convert(string pattern)
        {
            var regex = Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".");
            return new Regex("^" + regex + "$", RegexOptions.IgnoreCase);
        }
    }
}
