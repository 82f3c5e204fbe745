/*
 * Keeps track of disk space on the download working folder and decides whether a download may
 * start or whether a given size fits. Free and total byte counts come from the native
 * GetDiskFreeSpaceEx call. They are cached in static fields and refreshed at most once a minute,
 * or whenever a different folder is queried. A per-user singleton holds a property table, pickled
 * to a file under the assembly folder, that stores the percentage of the disk to keep free.
 * Registered queue-size handlers report pending bytes, which are counted against free space.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using Utils2003;
using Pickle;
using System.Runtime.CompilerServices;


namespace Evvaro
{
    /// <summary>
    /// Handlers return a byte count that isEnoughtSpaceAvailable subtracts from the free space
    /// before comparing.
    /// </summary>
    public delegate long getQueueSizeDeletegate();

	public class DiskSpaceManager : IPickleable
	{
        /// <summary>
        /// Combined after the user ID folder, so user 7 reads and writes
        /// "7/DataFiles/usermanager.bin" relative to the assembly directory.
        /// </summary>
        public const string fileName = @"DataFiles/usermanager.bin";
        private static DiskSpaceManager instance;

		/// <summary>
		/// These three counters are a cache shared by every caller. Only GetDiskfreeSpace fills
		/// them.
		/// </summary>
		static ulong m_FreeBytesAvailableToCaller = 0;
		// Total numbers of bytes on a disk
		static ulong m_lpTotalNumberOfBytes = 0;
		// Total numbers of free bytes on a disk
		static ulong m_lpTotalNumberOfFreeBytes = 0;

        /// <summary>
        /// Key and timestamp of the cache. Starting at MinValue makes the very first call query the
        /// disk.
        /// </summary>
        static string directory = "";
        static DateTime lastRefresh = DateTime.MinValue;

        getQueueSizeDeletegate queueSizeHandlers;

        #region GetDiskFreeSpaceEx
        // From : http://www.pinvoke.net/default.aspx/coredll.GetDiskFreeSpaceEx
        [DllImport("coredll.dll", EntryPoint = "GetDiskFreeSpaceEx")]
        static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailableToCaller, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

        /// <summary>
        /// Returns the cached counters, querying the disk first only when they are stale or were
        /// taken for another folder. It returns true in every case, so callers always copy the out
        /// values.
        /// </summary>
        private static bool GetDiskfreeSpace(string directoryName, out ulong lpFreeBytesAvailableToCaller, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes)
        {
            // For example, with lastRefresh 10:00:00 and the same folder, a call at 10:00:30
            // reuses the cache, while a call at 10:01:01 queries again.
            if ((lastRefresh.Add(new TimeSpan(0, 1, 0)) < DateTime.Now) || (directoryName != directory))
            {
                lastRefresh = DateTime.Now;
                directory = directoryName;
                GetDiskFreeSpaceEx(directoryName, out m_FreeBytesAvailableToCaller, out m_lpTotalNumberOfBytes, out m_lpTotalNumberOfFreeBytes);
            }
            lpFreeBytesAvailableToCaller = m_FreeBytesAvailableToCaller;
            lpTotalNumberOfBytes = m_lpTotalNumberOfBytes;
            lpTotalNumberOfFreeBytes = m_lpTotalNumberOfFreeBytes;
            return true;
        }
        #endregion

        #region IPickleable Members

        /// <summary>
        /// Only the properties table is pickled, so every persisted setting must live in it.
        /// </summary>
        public void GetObjectData(PickleWriter p)
        {
            p.Write(properties);
        }

        /// <summary>
        /// Replaces the whole table with the stored one.
        /// </summary>
        public void SetObjectData(PickleReader r)
        {
            properties = (Hashtable)r.Read();
        }

        /// <summary>
        /// Failures are only logged and never thrown, so a setter still succeeds when the file
        /// cannot be written.
        /// </summary>
        private void save()
        {
            try
            {
                // Save the disk space manager to the "DataFiles" folder of the evvaro install directory
                System.String codeBase = Assembly.GetExecutingAssembly().Location;
                System.String directory = System.IO.Path.GetDirectoryName(codeBase);
                Serializer.serializeObject(Path.Combine(directory, string.Format(@"{0}/{1}", UserManager.getInstance().UserID, fileName)), this);
            }
            catch (Exception e)
            {
                DebugLogger.getInstance().writeLine("Error loading diskspace manager : " + e.ToString());
            }
        }

        /// <summary>
        /// Any failure, such as a missing file, a read error or the wrong type, leaves a fresh
        /// instance with an empty table, so settings fall back to their defaults.
        /// </summary>
        static void load(int userID)
        {
            // Load the disk space manager from the "DataFiles" folder of the evvaro install directory
            System.String codeBase = Assembly.GetExecutingAssembly().Location;
            System.String directory = System.IO.Path.GetDirectoryName(codeBase);
            try
            {
                object loadedObject = Serializer.deserializeObject(Path.Combine(directory, string.Format(@"{0}/{1}", userID, fileName)));
                // Make sure it is of the right type
                if (loadedObject.GetType() != typeof(DiskSpaceManager))
                    throw new Exception("Error in file");
                instance = (DiskSpaceManager)loadedObject;
                if (instance == null)
                    instance = new DiskSpaceManager();
            }
            catch // If deserialization fails, create a new one
            {
                instance = new DiskSpaceManager();
            }
        }
        #endregion

        #region Constructors

        public DiskSpaceManager(PickleToken uselessToken)
        {
        }

        public DiskSpaceManager()
        {
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Loads lazily for the current user ID. Later calls return the same object until Reload
        /// runs.
        /// </summary>
        public static DiskSpaceManager getInstance()
        {
            if (instance == null)
                load(UserManager.getInstance().UserID);
            return instance;
        }

        /// <summary>
        /// Replaces the instance outright. Handlers added to getQueueSize on the old instance are
        /// not carried over.
        /// </summary>
        public static void Reload()
        {
            load(UserManager.getInstance().UserID);
        }


        /// <summary>
        /// Checks free space
        /// </summary>
        /// <param name="folder">Full path to any folder. Leave null to check the drive containing the working directory</param>
        /// <returns>The free space available</returns>
        public static ulong GetFreeSpaceInBytes(string folder)
        {
            ulong free = 0;
            ulong available;
            ulong totalSpace;
            // Takes the bytes available to the calling user, which can be smaller than the drive's
            // total free bytes.
            if (GetDiskfreeSpace(folder, out available, out totalSpace, out free))
                free = available; // Use only the available value. This is the space available to the current user.
            return free;
        }

        /// <summary>
        /// Checks free space on the hard drive where the downloaded file will be stored.
        /// </summary>
        /// <returns>the free space available</returns>
        public static ulong GetFreeSpaceInBytes()
        {
            ulong free = 0;
            ulong available;
            ulong totalSpace;
            if (GetDiskfreeSpace(ConfigManager.getInstance().getDownloadConfig().workingFolder, out available, out totalSpace, out free))
                free = available; // Use only the available value. This is the space available to the current user.
            return free;
        }

        /// <summary>
        /// Returns the size of the hard drive where the files are currently being saved.
        /// </summary>
        /// <returns>the size, in bytes</returns>
        public static ulong GetTotalSpaceInBytes()
        {
            // Returns 0 if reading the download config or the disk throws.
            try
            {
                ulong free = 0;
                ulong available;
                ulong totalSpace;
                if (GetDiskfreeSpace(ConfigManager.getInstance().getDownloadConfig().workingFolder, out available, out totalSpace, out free))
                    free = totalSpace;
                return free;
            }
            catch
            {
                return 0;
            }
        }
        
        #endregion


        /// <summary>
        /// A missing key is first stored as 10, so a fresh or unreadable file means keeping 10%
        /// free. Each set writes the file.
        /// </summary>
        int m_PctFree
        {
            get
            {
                if (properties[@"m_PctFree"] == null)
                    properties.Add(@"m_PctFree", 10);
                return (int)properties[@"m_PctFree"];
            }
            set
            {
                if (properties[@"m_PctFree"] == null)
                    properties.Add(@"m_PctFree", 10);
                properties[@"m_PctFree"] = value;
                save();
            }
        }

        public int PercentToKeepFree
        {
            get
            {
                return m_PctFree;
            }
            set
            {
                // Valid values are 0 to 100 inclusive.
                if (value > 100)
                    throw new Exception("Percentage of space to keep free must be lower than 100%");
                if (value < 0)
                    throw new Exception("Percentage of space to keep free must be a positive number");
                m_PctFree = value;
                save();
            }
        }

        public bool canStartDownload()
        {
            int pctLeft = getPercentSpaceLeft();
            // Downloads are allowed while the percent left is at least the percent to keep free.
            // With 10 to keep, 10 left gives true and 9 left gives false.
            return (PercentToKeepFree > pctLeft) ? false : true;

        }

        public int getPercentSpaceLeft() 
        {
            try
            {
                // For example, 25 GB free of 100 GB gives 0.25, which returns 25. If the total is
                // 0, the ratio is NaN or infinity, Convert.ToInt32 throws, and the catch returns
                // 0.
                double diskLeft = (GetFreeSpaceInBytes() * 1.0) / (GetTotalSpaceInBytes() * 1.0);
                return Convert.ToInt32(diskLeft * 100);
            }
            catch
            {
                return 0;
            }
        }

        public bool isEnoughtSpaceAvailable(long bytesRequired)
        {
            // A negative size is treated as its magnitude.
            if (bytesRequired < 0)
                bytesRequired *= -1;
            return isEnoughtSpaceAvailable((ulong)bytesRequired);
        }


        /// <summary>
        /// Requires free space, minus the queued bytes, to exceed the reserved percentage plus the
        /// request. For example, with 100 GB total and 10% kept, the target is 10 GB + 5 GB = 15
        /// GB. Then 20 GB free minus 3 GB queued is 17 GB, which exceeds 15 GB, so the result is
        /// true. Equality fails.
        /// </summary>
        public bool isEnoughtSpaceAvailable(ulong bytesRequired)
        {
            long queueSize = 0;
            // Invoking a multicast delegate returns only the last handler's value, so with several
            // subscribers only one queue size is counted.
            if (queueSizeHandlers != null)
                queueSize += queueSizeHandlers();

            double totalSpace = GetTotalSpaceInBytes();
            double wouldLeave = totalSpace * (PercentToKeepFree / 100.0);
            wouldLeave += bytesRequired;
            bool ret = false;
            if ((double)GetFreeSpaceInBytes() - (double)queueSize > wouldLeave)
                ret = true;
            if (!ret)
                Console.Write("Break");
            return ret;
        }
        public event getQueueSizeDeletegate getQueueSize
        {
            // Synchronized accessors lock on this instance while the handler list is changed.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                queueSizeHandlers += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                queueSizeHandlers -= value;
            }
        }

        /// <summary>
        /// Holds the persisted settings as string keys with boxed values. It is written and read
        /// whole by the pickle methods.
        /// </summary>
        private Hashtable properties = new Hashtable();
	}
}
