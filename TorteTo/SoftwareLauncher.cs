using OpenNETCF.Diagnostics;
using TorteTo.DietNetCF;

namespace TorteTo {
    public class SoftwareLauncher {

        private ProcessStartInfo startInfos;

        public void runSoftware (string path, string executableName) {
            // The path must already end with a directory separator, because the two strings are
            // concatenated directly.
            startInfos = new ProcessStartInfo(path + executableName);
            // Start in DietProcess never reads this flag, and its boolean result is dropped here.
            startInfos.UseShellExecute = false;            
            DietProcess diet = new DietProcess();
            diet.Start(startInfos);
        }
    }
}
