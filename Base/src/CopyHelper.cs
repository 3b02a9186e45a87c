/*
 * Recursively copies a folder tree into a destination. Missing folders are created, and files that
 * already exist are overwritten.
 */
using System.IO;

namespace Base
{
    public static class CopyHelper
    {
        public static void CopyFolder(string sourceFolder, string destFolder)
        {
            // Creating the destination first lets the file copies and the recursive calls write
            // into it. For example, src/a/b.jpg lands at dest/a/b.jpg.
            if (!Directory.Exists(destFolder))
                Directory.CreateDirectory(destFolder);
            string[] files = Directory.GetFiles(sourceFolder);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string dest = Path.Combine(destFolder, name);
                File.Copy(file, dest, true);
            }
            string[] folders = Directory.GetDirectories(sourceFolder);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string dest = Path.Combine(destFolder, name);
                // Each subfolder is handled by the same method, so nesting depth is unbounded.
                CopyFolder(folder, dest);
            }
        }
    }
}
