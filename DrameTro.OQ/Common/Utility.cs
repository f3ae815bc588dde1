using System.IO;
using System.Text;

namespace DrameTro.OQ.Common
{
    public static class Utility
    {
        /// <summary>
        /// Reads the whole file as UTF-8 text.
        /// </summary>
        public static string ReadFile(string path)
        {
            return File.ReadAllText(path, Encoding.UTF8);
        }

        /// <summary>
        /// Writes the text as UTF-8, opening the file with the given mode.
        /// </summary>
        public static void WriteFile(string path, string text, FileMode fileMode)
        {
            using (var stream = new FileStream(path, fileMode, FileAccess.Write))
            using (var writer = new StreamWriter(stream, Encoding.UTF8))
            {
                writer.Write(text);
            }
        }
    }
}
