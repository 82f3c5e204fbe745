/*
 * Finds the directory holding the running assembly, for use as a base path.
 */
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace Utils {
    public class SoftwareInfos {

        public static string getApplicationRunningPath()
        {
            string path = Assembly.GetExecutingAssembly().Location.ToString();
            // The trailing separator lets callers append a file name directly:
            // "\Apps\Tool\Tool.exe" gives "\Apps\Tool\".
            return Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
        }
    }
}
