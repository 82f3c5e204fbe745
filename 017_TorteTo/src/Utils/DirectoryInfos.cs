using System.IO;

namespace Utils
{
    public class DirectoryInfos
    {
        public static int getDirectoryFileCount(string directory)
        {
            if (Directory.Exists(directory))
            {
                return Directory.GetFiles(directory).Length;
            }
            else
            {
                return 0;
            }
        }

    }
}
