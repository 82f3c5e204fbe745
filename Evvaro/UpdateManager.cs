/*
 * Keeps the application updated by polling a web service on a background thread, downloading every
 * listed file into an "update" folder beside the executable, and restarting through TorteTo.exe.
 * The constructor runs first, through getInstance, and settles any earlier download: if the folder
 * holds files and every name in update/files.lst exists, the application shuts down at once;
 * otherwise the folder is wiped. startLooking then loops forever: it compares the online version
 * with currentVersion, clears the folder, writes files.lst, queues the downloads and counts
 * finished events until all have arrived.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using Utils;

using DownloadManager;
using OpenNETCF.Diagnostics;

namespace Evvaro
{
	public class UpdateManager
	{
        #region PRIVATE VARIABLE
        private const string PLATFORM = "pocketpc";
        private static UpdateManager instance;

        /// <summary>
        /// Set by the constructor to OEM_VERSION or STD_VERSION, depending on config.OEMBuild.
        /// </summary>
        public static string APPLICATION_VERSION = "";
        public static string STD_VERSION = "2.2.0";
        public static string OEM_VERSION = "2.0.0";

        private string applicationPath;
        private string url;
        private Thread thisThread;
        private ThreadStart tStart;
        private string currentVersion;

        private WebServiceManager ws;
        private ConnectionManager connectionManager;
        private ConfigManager configManager;
        private ApplicationConfig config;

        private int minutesBetweenChecks;
        private string releaseType;
        private DownloadManager.DownloadManager downloadManager;

        /// <summary>
        /// Raised by d_downloadFinished and polled by downloadAllFiles to learn when every queued
        /// item has finished.
        /// </summary>
        private int downloadedFiles;

        #endregion

        private UpdateManager()
        {
            downloadedFiles = 0;

            ws = WebServiceManager.getInstance();
            configManager = ConfigManager.getInstance();
            downloadManager = DownloadManager.DownloadManager.getInstance();

            config = configManager.getApplicationConfig();
            if (config.OEMBuild) APPLICATION_VERSION = OEM_VERSION;
            else APPLICATION_VERSION = STD_VERSION;
            currentVersion = APPLICATION_VERSION;
            releaseType = config.versionType;
            minutesBetweenChecks = config.minutesBetweenChecks;
            applicationPath = SoftwareInfos.getApplicationRunningPath();

            // Only when files are present is the download checked; a complete set restarts the
            // application, and an incomplete one is deleted.
            if (checkForUpdatedFiles())
                if (checkForTotalDownload())
                    shutdownForUpdate();
                else
                    flushCurrentDownloadedFiles();
        }
        /// <summary>
        /// Each call starts another polling thread, so it is expected to be called once.
        /// </summary>
        public void startLooking()
        {
            tStart = new ThreadStart(checkForUpdates);
            thisThread = new Thread(tStart);
            thisThread.Start();
        }
        /// <summary>
        /// The first call runs the constructor, which may end the process if a complete update is
        /// waiting.
        /// </summary>
        public static UpdateManager getInstance()
        {
            if (instance == null)
                instance = new UpdateManager();
            return instance;
        }
        private void checkForUpdates()
        {
            connectionManager = ConnectionManager.getInstance();
            while (true)
            {
                try
                {
                    // The online version is queried even when autoUpdateActive is false, because
                    // it is tested first.
                    if (checkNewVersionOnline() && config.autoUpdateActive)
                    {
                        flushCurrentDownloadedFiles();                 
                        url = ws.getFileLocationUrl(releaseType, PLATFORM);
                        if (downloadAllFiles(url, getFileListToDownload()))
                            if (askUserForShutdown() == DialogResult.Yes)
                                shutdownForUpdate();
                            else
                                currentVersion = getOnlineVersion();
                    }
                }
                catch { }
                waitForMinutes(minutesBetweenChecks);
            }
        }

        private void flushCurrentDownloadedFiles()
        {
            if (Directory.Exists(applicationPath + @"update"))
            {
                try
                {
                    Directory.Delete(applicationPath + @"update", true);
                }
                catch { }
            }
            // Blocks the calling thread, polling once a second, until the working folder, with
            // "/evvaro data" removed, exists again; a message box appears on each failed poll.
            while (!Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace(@"/evvaro data", "")))
            {
                Thread.Sleep(1000);
                if (!Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace(@"/evvaro data", "")))
                    MessageBox.Show("Your memory card was removed, please reinsert it and hit ok", "Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            }
            Directory.CreateDirectory(applicationPath + @"update");
        }

        /// <summary>
        /// Converts minutes to milliseconds, e.g. 30 gives 1,800,000.
        /// </summary>
        private static void waitForMinutes(int minCount) { Thread.Sleep(minCount * 60 * 1000); }
        private bool checkNewVersionOnline()
        {
           
            if (!connectionManager.isConnectionAvailable("checkNewVersionOnline")) return false;
            else if (!getOnlineVersion().Equals(currentVersion)) return true;
            else return false;
        }
        private string getOnlineVersion() { return ws.getCurrentOnlineVersion(releaseType, PLATFORM); }
        private bool checkForUpdatedFiles()
        {
            // A count below two is treated as no pending update.
            if (DirectoryInfos.getDirectoryFileCount(applicationPath + @"update/") < 2)
                return false;
            else
                return true;
        }
        private static DialogResult askUserForShutdown()
        {
            DialogResult result = MessageBox.Show("An update is ready to install, do you want to restart the application?", "Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            return result;
        }
        private void shutdownForUpdate()
        {
            ProcessStartInfo procInfo = new ProcessStartInfo(applicationPath + @"TorteTo.exe");
            procInfo.UseShellExecute = false;
            // Passes the current process id after "/p", then kills this process.
            procInfo.Arguments = String.Format("/p {0}", OpenNETCF.Diagnostics.Process.GetCurrentProcessID().ToString());
            OpenNETCF.Diagnostics.Process.Start(procInfo);
            OpenNETCF.Diagnostics.Process.GetCurrentProcess().Kill(); 
            Application.Exit();
            
        }
        private bool downloadAllFiles(string url, ArrayList files)
        {
            int fileCount = files.Count;//NOTE: indicates the number of files to download
            downloadedFiles = 0;

            // Every name is checked before anything is written, so one bad name leaves no
            // files.lst and starts no downloads.
            foreach (string fileToDownload in files)
            {
                if (!isPathInsideUpdateFolder(fileToDownload))
                    throw new ArgumentException("Invalid update file name: " + fileToDownload);
            }

            // files.lst is written before any download so that checkForTotalDownload can tell at
            // startup whether the set is complete.
            FileInfo file = new FileInfo((applicationPath + @"update/files.lst"));
            if (file.Exists) file.Delete();
            StreamWriter sw = file.CreateText();
            foreach (string fileToDownload in files)
            {
                sw.WriteLine(fileToDownload);
            }
            sw.Close();

            foreach (string fileToDownload in files)
            {
                // The local path is the update folder plus the name; the remote URL has its
                // backslashes turned into slashes.
                DownloadableItem item = new NonVolatileItem(Utils.SoftwareInfos.getApplicationRunningPath() + @"update" + @"/" + fileToDownload, Path.Combine(url,fileToDownload).Replace(@"\","/"));
                item.setDownloadPriority(DownloadPriority.Urgent);
                item.Name = "Evvaro Update - " + fileToDownload;
                item.downloadFinished += new DownloadableItem.Download(d_downloadFinished);
                downloadManager.downloadItem(item);
            }
            //NOTE: we need to wait until the last file gets downloaded
            while (downloadedFiles<fileCount)
                Thread.Sleep(0);   
            return true;
        }
        private void d_downloadFinished(DownloadableItem sender) { downloadedFiles++; }
        private static bool isPathInsideUpdateFolder(string name)
        {
            // Rejects null, empty, rooted names and any name with a colon.
            if (name == null || name.Length == 0 || Path.IsPathRooted(name) || name.IndexOf(':') >= 0) return false;
            foreach (string part in name.Split('\\', '/'))
            {
                string trimmed = part.Trim();
                // Rejects any segment made only of dots, such as "." or "..", while "a.txt"
                // passes.
                if (trimmed.Length > 0 && trimmed.Trim('.').Length == 0) return false;
            }
            return true;
        }
        private ArrayList getFileListToDownload() { return ws.getFileUrlsToDownload(releaseType, PLATFORM); }

        private bool checkForTotalDownload()
        {
            ArrayList files = new ArrayList();
            // A missing list means no complete update; an empty list counts as complete.
            if (!File.Exists(applicationPath + @"update/files.lst")) return false;
            StreamReader sr = File.OpenText(applicationPath + @"update/files.lst");
            string inputLine;
            while ((inputLine = sr.ReadLine()) != null)
                files.Add(inputLine);
            sr.Close();
            foreach (string listedFile in files)
                if (!File.Exists(applicationPath + @"update/" + listedFile)) return false;
            return true;
        }

	}
}
