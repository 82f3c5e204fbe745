/*
 * Keeps a single persisted list of network connections that the user has allowed or blocked, and
 * uses it to decide whether a usable connection exists. isConnectionAvailable goes through the
 * adapters that have an IP address and turns each adapter name into a display name read from the
 * registry, caching the result. It then looks that name up in the allowed and blocked lists and,
 * for a name in neither list, applies the action mode: allow it, block it, or ask the user through
 * a message box on the UI thread. Each change is written back to one file by save(), and
 * getInstance() restores the manager from that file.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.Net;
using OpenNETCF.Win32;

namespace Evvaro
{
    /// <summary>
    /// Delegate type taking the display name of a connection.
    /// </summary>
    public delegate void connectionPrompter(string connectionName);

    /// <summary>
    /// Only the properties table goes through Pickle, so the lists and action mode persist while
    /// the name cache, counters and prompt state start fresh on each load.
    /// </summary>
    public class ConnectionManager : Pickle.IPickleable
    {
        /// <summary>
        /// Relative path, combined in save() and load() with the directory of the executing
        /// assembly.
        /// </summary>
        public const string fileName = @"DataFiles\connectionmanager.bin";

        private static ConnectionManager instance;
        /// <summary>
        /// Writes the whole settings table as one object, so every key added through the property
        /// getters is saved with it.
        /// </summary>
        public void GetObjectData(Pickle.PickleWriter p) => p.Write(properties);
        public void SetObjectData(Pickle.PickleReader r) => properties = (Hashtable)r.Read();
        /// <summary>
        /// This constructor does nothing itself, so properties keeps its empty initial table until
        /// SetObjectData replaces it.
        /// </summary>
        public ConnectionManager(Pickle.PickleToken uselessToken) { }

        /// <summary>
        /// Holds "blockedConnection" and "allowedConnection" as ArrayLists and "actionMode" as a
        /// boxed int.
        /// </summary>
        private Hashtable properties = new Hashtable();
        private ConnectionManager()
        {
            // Both assignments go through the property setters, so a new manager calls save()
            // twice while it is being built.
            blockedConnection = new ArrayList();
            allowedConnection = new ArrayList();
        }
        public static ConnectionManager getInstance()
        {
            // The first call tries the file, and any exception from load(), such as a missing file
            // or an object of the wrong type, falls back to a new empty manager.
            if (instance == null)
            {
                try
                {
                    load();
                }//error can occur if not yet serialized
                catch (Exception)
                {
                    instance = new ConnectionManager();
                }
            }

            return instance;
        }

        /// <summary>
        /// Any exception from building the path or serializing is written to the console and not
        /// passed on, so callers cannot tell if a save failed.
        /// </summary>
        private void save()
        {
            try
            {
                string sTemp = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
                sTemp = System.IO.Path.GetDirectoryName(sTemp);
                Serializer.serializeObject(System.IO.Path.Combine(sTemp, fileName), this);
            }
            catch (Exception e)
            {
                Console.Write(e);
            }
        }
        private static void load()
        {
            string sTemp = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            sTemp = System.IO.Path.GetDirectoryName(sTemp);
            Object o = Serializer.deserializeObject(System.IO.Path.Combine(sTemp, fileName));
            // A file that holds some other type is rejected, which sends getInstance() to its
            // fallback.
            if (o.GetType() != typeof(ConnectionManager))
                throw new Exception("Error in file");
            instance = (ConnectionManager)o;
        }
        /// <summary>
        /// An empty string means no prompt is open; otherwise it holds the display name being asked
        /// about, and prompt() reads it for the message text.
        /// </summary>
        private string currentlyAsking = "";
        /// <summary>
        /// Set by prompt() on the UI thread and read by isConnectionAvailable right after Invoke
        /// returns.
        /// </summary>
        private bool temporaryReturn = false;
        private bool LastValue = false;
        private DateTime lastValueRefreshTime = DateTime.MinValue;
        /// <summary>
        /// Invoke on this label runs prompt() on the thread that created the manager.
        /// </summary>
        private Label invokeCtrl = new Label();
        private ArrayList blockedConnection
        {
            get
            {
                // Adds a default only when the key is missing, so a list loaded from the file is
                // kept.
                if (properties["blockedConnection"] == null)
                    properties.Add("blockedConnection", new ArrayList());
                return (ArrayList)properties["blockedConnection"];
            }
            set
            {
                if (properties["blockedConnection"] == null)
                    properties.Add("blockedConnection", new ArrayList());
                // The key was just ensured to exist, so this indexer assignment replaces the
                // entry.
                properties["blockedConnection"] = value;
                save();
            }
        }

        private ArrayList allowedConnection
        {
            get
            {
                if (properties["allowedConnection"] == null)
                    properties.Add("allowedConnection", new ArrayList());
                return (ArrayList)properties["allowedConnection"];
            }
            set
            {
                if (properties["allowedConnection"] == null)
                    properties.Add("allowedConnection", new ArrayList());
                properties["allowedConnection"] = value;
                save();
            }
        }
        public void setActionMode(connectionManagerSetting mode)
        {
            actionMode = mode;
        }
        private connectionManagerSetting actionMode
        {
            get
            {
                // When the mode was never set, Prompt is stored as its int value and used.
                if (properties["actionMode"] == null)
                    properties.Add("actionMode", (int)connectionManagerSetting.Prompt);
                return (connectionManagerSetting)(int)properties["actionMode"];
            }
            set
            {
                if (properties["actionMode"] == null)
                    properties.Add("actionMode", (int)connectionManagerSetting.Prompt);
                properties["actionMode"] = (int)value;
                save();
            }
        }
        private int realGetNamesCounter = 0;
        private int GetNamesCount
        {
            get
            {
                return realGetNamesCounter;
            }
            set
            {
                // The counter wraps: at 9 an increment stores 0 and not 10, so it stays in 0–9.
                if (value >= 10) value = 0;
                realGetNamesCounter = value;
            }
        }
        /// <summary>
        /// Moves the name from the blocked to the allowed list. Add does not check for duplicates.
        /// The lists are written to the file at once by save().
        /// </summary>
        public void allow(string name)
        {
            allowedConnection.Add(name);
            if (blockedConnection.Contains(name))
                blockedConnection.Remove(name);
            save();
        }
        public void block(string name)
        {
            // Mirror of allow(): adds to the blocked list without a duplicate check and takes the
            // name off the allowed list.
            blockedConnection.Add(name);
            if (allowedConnection.Contains(name))
                allowedConnection.Remove(name);
            save();
        }

        public string[] getAllowedConnection()
        {
            // Copies the list into a new array, so changes to the result do not touch the stored
            // list.
            return (string[])allowedConnection.ToArray(typeof(string));
        }
        public string[] getBlockedConnection()
        {
            return (string[])blockedConnection.ToArray(typeof(string));
        }
        /// <summary>
        /// Cache from adapter name to display name. An adapter only gets an entry after its
        /// registry read succeeds, so a failed read is tried again on the next call.
        /// </summary>
        private Hashtable connectionName = new Hashtable();
        public bool isConnectionAvailable()
        {
            bool returnValue = false;
            try
            {
                // Any exception from here on, including from the adapter query, makes the method
                // return false.
                AdapterCollection adapters = Networking.GetAdapters();
                GetNamesCount++;

                if (adapters.Count == 0)
                    returnValue = false;
                else
                {
                    // The loop ends at the first adapter that gives true. A blocked or unaddressed
                    // adapter lets the next adapter be checked.
                    for (int i = 0; i < adapters.Count && !returnValue; i++)
                    {
                        //we got a valid connection here!
                        if (adapters[i].CurrentIpAddress != "0.0.0.0")
                        {
                            //save a list of connection names because evaluating it can take a long time and error sometimes occur
                            string name = adapters[i].Name;
                            if (!connectionName.Contains(name))
                            {
                                try
                                {
                                    // The adapter name is used as a subkey under HKLM\Comm. If the
                                    // key is missing, nameKey is null, the empty catch swallows
                                    // the error, and the raw adapter name is used for this call.
                                    string keyPath = "Comm\\" + adapters[i].Name;
                                    string key = "DisplayName";
                                    RegistryKey nameKey = Registry.LocalMachine.OpenSubKey(keyPath);
                                    object loaded = nameKey.GetValue(key);
                                    string connection = "";
                                    // The else binds to the inner if, so an empty string value
                                    // falls back to the adapter name. A value that is neither
                                    // string nor string[] leaves connection as "" and "" is
                                    // cached.
                                    if (loaded.GetType() == typeof(string))
                                        if (((string)loaded).Length > 0)
                                            connection = (string)loaded;
                                        else
                                            connection = adapters[i].Name;
                                    if (loaded.GetType() == typeof(string[]))
                                    {
                                        connection = "";
                                        // Concatenates the non-empty parts without a separator:
                                        // {"Wi", "", "Fi"} gives "WiFi".
                                        for (int j=0; j<((string[])loaded).Length ;j++)
                                            if (((string[])loaded)[j].Length > 0)
                                                    connection += ((string[])loaded)[j];
                                    }

                                    nameKey.Close();
                                    nameKey.Dispose();
                                    connectionName.Add(name, connection);
                                    name = connection;
                                }
                                catch
                                {}
                            }
                            else name = (string)connectionName[name];
                            
                            // Polls every 100 ms while another call has a prompt open, so the
                            // lists are checked only after that answer has been stored.
                            while (currentlyAsking != "")
                            {
                                Thread.Sleep(100);
                            }
                            // The allowed list is checked first, so a name in both lists counts as
                            // allowed.
                            if (allowedConnection.Contains(name))
                                returnValue = true;
                            else if (blockedConnection.Contains(name))
                                returnValue = false;
                            else
                            {
                                //unknown name
                                switch (actionMode)
                                {
                                    case connectionManagerSetting.AllowAll:
                                        allowedConnection.Add(name);
                                        save();
                                        returnValue = true;
                                        break;
                                    case connectionManagerSetting.Block:
                                        blockedConnection.Add(name);
                                        save();
                                        returnValue = false;
                                        break;
                                    case connectionManagerSetting.Prompt:
                                        // Setting this first makes any other caller wait in the
                                        // loop above, and prompt() reads it for the message.
                                        currentlyAsking = name;
                                        try
                                        {
                                            // Invoke blocks until prompt() has finished on the UI
                                            // thread, so temporaryReturn holds this answer when it
                                            // is read.
                                            invokeCtrl.Invoke(new EventHandler(this.prompt));
                                            returnValue = temporaryReturn;
                                            if (returnValue)
                                            {
                                                allowedConnection.Add(currentlyAsking);
                                                save();
                                            }
                                            else
                                            {
                                                blockedConnection.Add(currentlyAsking);
                                                save();
                                            }
                                        }
                                        finally
                                        {
                                            // Cleared in finally so that a failed Invoke cannot
                                            // leave other callers polling forever.
                                            currentlyAsking = "";
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Errors count as no connection and are not passed to the caller.
                returnValue = false;
            }
            return returnValue;


        }
        public int getConnectionsCount()
        {
            AdapterCollection adapters = Networking.GetAdapters();
            // Each adapter query bumps the wrapping counter, the same as isConnectionAvailable.
            GetNamesCount++;
            return adapters.Count;
        }
        public string[] getConnectionsName()
        {
            AdapterCollection adapters = Networking.GetAdapters();
            GetNamesCount++;
            ArrayList ar = new ArrayList();
            for (int i = 0; i < adapters.Count; i++)
            {
                // Returns raw adapter names, not the registry display names that the allowed and
                // blocked lists hold.
                ar.Add(adapters[i].Name);
            }
            return (string[])ar.ToArray(typeof(string));
        }

        public void prompt(object LabelCTRL, EventArgs e)
        {
            /*if prompt is called from a thread, current cursor is wait, save if then be reasign it*/
            bool resetCursor=false;
            // A wait cursor set by a background task would otherwise stay over the dialog; it is
            // switched off here and restored after the user answers.
            if(Cursor.Current == Cursors.WaitCursor)
            {
                Cursor.Current = Cursors.Default;
                resetCursor = true;
            }
            // Yes is the default button; any result other than Yes counts as a refusal.
            DialogResult returnValue = 
            MessageBox.Show(currentlyAsking+"\r\nAllow Evvaro"
                    +" to use this connection for automatic download ?", "New Internet connection found "
                    , MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            if (returnValue == DialogResult.Yes)
                temporaryReturn = true;
            else
                temporaryReturn = false;
            if (resetCursor)
                Cursor.Current = Cursors.WaitCursor;
        }
    }

    /// <summary>
    /// Stored in the settings table as its int value, so changing the order of these members would
    /// change how saved files are read.
    /// </summary>
    public enum connectionManagerSetting
    {
        AllowAll, Prompt, Block
    }
}
