/*
 * Extension check that reports whether a string contains any character the platform rejects in
 * paths, by matching it against a regex character class built from those characters.
 */
namespace Calrito.Opc.Client.Model.Implementations
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    public static class StringExtensions
    {
        public static bool HasInvalidFileNameChars(this string path)
        {
            try
            {
                char[] invalidHelpPathChars = Path.GetInvalidPathChars();
                Regex checkHelpPath = new Regex(string.Format("[{0}]", new string(invalidHelpPathChars)), RegexOptions.Singleline);
                return checkHelpPath.IsMatch(path);
            }
            catch (Exception)
            {
                // Any exception, including one from a null input, gives false.
                return false;
            }
        }
    }
}
