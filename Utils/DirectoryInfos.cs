/*
 * Measures directories; a missing directory yields 0 from both methods.
 */
using System.IO;

namespace Utils
{
    public class DirectoryInfos
    {
        public static int getDirectoryFileCount(string directory)
        {
            if (Directory.Exists(directory))
            {
                // Counts only files directly inside the directory, not those in subdirectories.
                return Directory.GetFiles(directory).Length;
            }
            else
            {
                return 0;
            }
        }

        public static int getDirectorySizeInKB(string directory)
        {
            if (!Directory.Exists(directory))
                return 0;
            long size = 0;
            foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
            {
                size += new FileInfo(file).Length;
            }
            // Bytes from every file at any depth are added up, then divided by 1024 and truncated:
            // 1500 bytes gives 1.
            return (int)(size / 1024);
        }
    }
}
