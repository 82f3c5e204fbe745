/*
 * Runs as an updater that first ends a running application and then relaunches it. Main reads an
 * optional process id after "/p", and the constructor does everything else. If the "update" folder
 * under the program's directory holds no top-level files, or its contents fail to match the
 * files.lst manifest, it is deleted unchanged. Otherwise its files are moved over the installed
 * ones. In every case the folder is then deleted and Evvaro.exe is started from the program's
 * directory.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Utils;
using TorteTo.DietNetCF;

namespace TorteTo {
    public class TorteTo {

        private string runningPath;
        private string updatePath;

        /// <summary>
        /// Stays -1 when "/p" is missing or its value cannot be parsed, and then no process is
        /// killed.
        /// </summary>
        private static int EvvaroProcessID = -1;

        private static void Main(string[] arguments) {
            for (int i = 0; i < arguments.Length; i++) {
                if (arguments[i].Equals("/p")) {
                    try {
                        // If "/p" is the last argument, reading i + 1 throws and the empty catch
                        // leaves the id unchanged.
                        EvvaroProcessID = Int32.Parse(arguments[i + 1]);
                    }
                    catch {
                    }                    
                }
            }
            new TorteTo();
        }

        public TorteTo () {

            runningPath = SoftwareInfos.getApplicationRunningPath();
            updatePath = Path.Combine(runningPath, "update");
            showWaitScreen();
                        
            if (EvvaroProcessID != -1) {
                try {
                    DietProcess dp = DietProcess.GetProcessById(EvvaroProcessID);
                    // Failures to open or terminate the process are swallowed, so the update goes
                    // ahead even if the old process is still running.
                    dp.Kill();
                }
                catch {
                }
            }

            // Only top-level files are counted, so a folder holding only subdirectories counts as
            // empty and gets deleted.
            if (getUpdateDirectoryFileCount(updatePath) < 1) {
                deleteUpdateDirectory(updatePath);
                launchEvvaro(runningPath);
                Application.Exit();
            }
            else {
                if (!checkForTotalDownload()) {
                    deleteUpdateDirectory(updatePath);
                    launchEvvaro(runningPath);
                    Application.Exit();
                }
                else {
                    // Moving happens only after the manifest check succeeds; moveAllFiles reports
                    // its own per-file errors without stopping.
                    moveUpdatedFiles(updatePath, runningPath);
                    deleteUpdateDirectory(updatePath);
                    launchEvvaro(runningPath);
                    Application.Exit();
                }
            }
        }

        private static void launchEvvaro(string appPath) {
            SoftwareLauncher softwareLauncher = new SoftwareLauncher();            
            softwareLauncher.runSoftware(appPath, "Evvaro.exe");
        }

        private static void showWaitScreen() {
            WaitScreen wait = new WaitScreen();
            wait.Show();
            wait.Refresh();
        }

        private static void deleteUpdateDirectory (string folder)
        {
            try {
                System.IO.Directory.Delete(folder, true);
            }
            catch {
            }
        }

        private static int getUpdateDirectoryFileCount (string updateDirectory) {
            return DirectoryInfos.getDirectoryFileCount(updateDirectory);
        }

        private static void moveUpdatedFiles (string from, string to) {
            FileUtils.moveAllFiles(from, to);
        }

        /// <summary>
        /// Returns true only when the file paths found in the update folder match exactly the
        /// manifest's listed paths plus files.lst itself.
        /// </summary>
        private bool checkForTotalDownload () {
            ArrayList files = new ArrayList();
            if (!File.Exists(Path.Combine(this.updatePath, "files.lst")))
                return false;
            StreamReader sr = File.OpenText(Path.Combine(this.updatePath, "files.lst"));
            {
                // The manifest counts as one of the expected files, since it sits in the update
                // folder too.
                files.Add(Path.Combine(this.updatePath, "files.lst"));                
                System.Console.Write("Validation list :\r\n");
                    while (true)
                    {
                        string fileName = sr.ReadLine();
                        if (fileName == null) break;
                        // Each line is a path relative to the update folder; "sub\a.dll" becomes
                        // updatePath\sub\a.dll so it can equal what Directory.GetFiles returns.
                        files.Add(Path.Combine(this.updatePath, fileName));
                        System.Console.Write(Path.Combine(this.updatePath, fileName) + "\r\n");
                    }
            }
            sr.Close();

            // Collects top-level files and files exactly one subdirectory deep; deeper files are
            // never listed.
            ArrayList files2 = new ArrayList(System.IO.Directory.GetFiles(Path.Combine(this.runningPath, "update")));
            string[] directories = System.IO.Directory.GetDirectories(Path.Combine(this.runningPath, "update"));
            foreach (string folder in directories)
            {
                files2.AddRange(System.IO.Directory.GetFiles(folder));
            }
            System.Console.Write("Current state list :\r\n");
            for (int i = 0; i < files2.Count; i++)
                System.Console.Write(files2[i].ToString() + "\r\n");

            // The comparison ignores order but uses exact, case-sensitive string equality on full
            // paths.
            if (!StringArrayComparer.compareArrayList(files2, files)) return false;
            return true;
        }
    }
}
