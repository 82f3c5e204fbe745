using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Reflection;
using System.Threading;
using Microsoft.WindowsMobile.Status;
using OpenNETCF.Win32;
using Utils2003;
using Pickle;


namespace Evvaro
{
	public enum connectionManagerSetting
	{
		AllowAll = 0,
		Prompt = 1,
		Block = 2
	}

	public delegate void connectionPrompter(string connectionName);

	/// <summary>
	/// Keeps track of the allowed and blocked internet connections.
	/// </summary>
	public class ConnectionManager : IPickleable
	{
		public const string fileName = @"DataFiles/connectionmanager.bin";

		private Hashtable properties = new Hashtable();

		/// <summary>
		/// Used when reading back from the file: the lists are not created here because
		/// SetObjectData replaces properties right after.
		/// </summary>
		public ConnectionManager(PickleToken uselessToken)
		{
			init();
		}

		/// <summary>
		/// A fresh manager starts with empty lists; setting them through the properties also writes
		/// the file at once.
		/// </summary>
		private ConnectionManager()
		{
			init();

			blockedConnection	= new ArrayList();
			allowedConnection	= new ArrayList();
		}

		public void GetObjectData(PickleWriter p)
		{
			p.Write(properties);
		}
		public void SetObjectData(PickleReader r)
		{
			properties = ((Hashtable)r.Read());
		}

		ArrayList activeConnections = new ArrayList();
		private ArrayList blockedConnection{
			get{
				// Missing keys are filled in on first read, so a file saved before a key existed
				// still loads.
				if(properties["blockedConnection"] == null)		properties.Add("blockedConnection",	new ArrayList());
				return	(ArrayList)	properties["blockedConnection"];
			}			
			set{
				if(properties["blockedConnection"] == null)		properties.Add("blockedConnection",	new ArrayList());
				properties["blockedConnection"] = value;
				save();
			}
		}

		private ArrayList allowedConnection{
			get{
				if(properties["allowedConnection"] == null)		properties.Add("allowedConnection",	new ArrayList());
				return (ArrayList)	properties["allowedConnection"];
			}			
			set{
				if(properties["allowedConnection"] == null)		properties.Add("allowedConnection",	new ArrayList());
				properties["allowedConnection"] = (ArrayList)value;
				save();
			}
		}

		public void setActionMode(connectionManagerSetting mode)
		{
			actionMode = mode;
		}
		private connectionManagerSetting actionMode{
			get{
				// Stored as int rather than as the enum so the file only holds a plain number; the
				// default is Prompt.
				if(properties["actionMode"] == null)		properties.Add("actionMode", (int)connectionManagerSetting.Prompt);
				return (connectionManagerSetting) properties["actionMode"];
			}	
			set{
				if(properties["actionMode"] == null)		properties.Add("actionMode", (int)connectionManagerSetting.Prompt);
				properties["actionMode"] = (int)value;
				save();
			}
		}


		private void save()
		{
			try{
				// The file lives next to the executable, under the DataFiles folder.
				string path = Assembly.GetExecutingAssembly().Location;
				string assemblyDirectory = Path.GetDirectoryName(path);
				Serializer.serializeObject(Path.Combine(assemblyDirectory, fileName), this);
			}
			catch(Exception e)
			{
				// Failing to write is logged and ignored, so changes stay in memory only until the
				// next successful save.
				DebugLogger.getInstance().writeLine("Error loading connection manager : "+ e.ToString());
			}
		}

		private static void load()
		{
			string path = Assembly.GetExecutingAssembly().Location;
			string assemblyDirectory = Path.GetDirectoryName(path);
			object v = Serializer.deserializeObject(Path.Combine(assemblyDirectory, fileName));
			// Anything other than a ConnectionManager counts as a bad file; getInstance then
			// starts over with a new, empty one.
			if(v.GetType() != typeof(ConnectionManager))
				throw new Exception("Error in file");
			
			instance = ((ConnectionManager)v);
		}
		/// <summary>
		/// Allow an internet connection
		/// </summary>
		/// <param name="name">The Name of the internet connection</param>
		public void allow(string name)
		{
			// The name is added even if already present, so the list can hold duplicates; the
			// other list is emptied of every match.
			allowedConnection.Add(name);
			while(blockedConnection.Contains(name))
				blockedConnection.Remove(name);
			save();
		}

		/// <summary>
		/// Block an internet connection.
		/// </summary>
		/// <param name="name">The Name of the internet connection.</param>
		public void block(string name)
		{
			blockedConnection.Add(name);
			while(allowedConnection.Contains(name))
				allowedConnection.Remove(name);
			save();
		}

		/// <summary>
		/// Return all updated allowed connection name 
		/// </summary>
		/// <returns>A list of internet connection name.</returns>
		public string[] getAllowedConnection()
		{
			return (string[])allowedConnection.ToArray(typeof(string));
		}

		/// <summary>
		/// Return all updated blocked connection name 
		/// </summary>
		/// <returns>A list of internet connection name.</returns>
		public string[] getBlockedConnection()
		{
			return (string[])blockedConnection.ToArray(typeof(string));
		}

		private string currentlyAsking = "";
		private bool temporaryReturn = false;
		// Its handle is made by Form1 on the UI thread, so the prompt runs there.
		public static Label invokeCtrl = new Label();

		/// <summary>
		/// Takes this manager's lock. The UI thread answers while it waits: the thread holding the
		/// lock may be showing the prompt through it.
		/// </summary>
		private void enterLock()
		{
			while(!Monitor.TryEnter(this, 100))
				if(!invokeCtrl.InvokeRequired)
					Application.DoEvents();
		}

		/// <summary>
		/// Check if there's an allowed interner connection to use.
		/// If there is some it return true, otherwise it return false.
		/// </summary>
		/// <returns>True if internet connection is available.</returns>
		public bool isConnectionAvailable(string whoIsCalling)
		{
			bool b = false;

			try{
				// Major version below 5 takes the adapter-scan path, which has no change
				// notifications, so the list is refreshed on every call.
				if(Environment.OSVersion.Version.Major < 5)// Windows CE or such.
					updateActiveConnections();

				// The probe runs only when the lists are empty and nothing is seen as active, so
				// it cannot wake a connection the user has blocked.
				if(blockedConnection.Count == 0 && activeConnections.Count == 0)
				{
					enterLock();
					// Probing is throttled to once every 10 seconds, so callers arriving together
					// share one request instead of each opening a connection.
					if(LastWebRequestDate < DateTime.Now.Subtract(new TimeSpan(0, 0, 10)))
					{
						// The probe's own result is discarded; it only gives the OS a reason to
						// bring up a connection, after which the list is rebuilt.
						try{
							// Create and execute an HttpRequest
							System.Net.HttpWebRequest		request		= (System.Net.HttpWebRequest)System.Net.WebRequest.Create(WebServiceManager.getServerUrl("http://www.connectivity-check.example/simplepage.html"));
							System.Net.HttpWebResponse		response	= (System.Net.HttpWebResponse)request.GetResponse();
							System.IO.Stream				dataStream	= response.GetResponseStream();
							System.IO.TextReader			reader		= new StreamReader(dataStream);
							string							outStr		= reader.ReadToEnd();
							reader.Close();
							dataStream.Close();
							response.Close();
						}
						catch(Exception)
						{
						}
						LastWebRequestDate = DateTime.Now;
						updateActiveConnections();
					}
					Monitor.Exit(this);
				}


				// When several connections are active, each is checked in turn until one is
				// allowed.
				if(activeConnections.Count == 0) // if no connection available.
					b = false;
				else
					for(int i=0;i<activeConnections.Count && !b;i++)
					{
						string cName = activeConnections[i].ToString();

						// Avoid outputing 2 question at the same time. If there is someone else
						// asking some question (user have not answered the question), wait until
						// someone give the response.
						while(currentlyAsking != "")
						{
							if(!invokeCtrl.InvokeRequired)
								Application.DoEvents();
							Thread.Sleep(100);
						}

						// Get a lock before between seing the connection list and accepting the internet connection.
						enterLock();
						try{
						

							// An allowed entry wins over a blocked one when a name is in both lists.
							if(allowedConnection.Contains(cName))
								b = true;
							else if(blockedConnection.Contains(cName))
								b = false;
							else{
								switch(actionMode)
								{
									case connectionManagerSetting.AllowAll:
										allowedConnection.Add(cName);
										save();
										b = true;
										break;
									case connectionManagerSetting.Block:
										blockedConnection.Add(cName);
										save();
										b = false;
										break;
									case connectionManagerSetting.Prompt:
										currentlyAsking = cName;
										// A blank connection name is never shown to the user and is
										// treated as blocked for this call only, without being stored.
										if(cName.Trim() != "")
										{
											// The message box must run on the thread that owns
											// invokeCtrl; Invoke blocks until the user answers, and
											// prompt stores the answer in temporaryReturn.
											invokeCtrl.Invoke(new System.EventHandler(prompt));
											b = temporaryReturn;
											if(b)
											{
												allowedConnection.Add(currentlyAsking);
												save();
											}
											else
											{
												blockedConnection.Add(currentlyAsking);
												save();
											}
										}else
											b = false;
										break;
								}
							}
						}finally{
							// Cleared before the lock is released, also after an exception in the prompt or
							// in save, so the callers waiting in the loop above can go on.
							currentlyAsking = "";
							Monitor.Exit(this);
						}
					}
			}
			catch{ b = false;}

			return b;
		}

		public static int getConnectionsCount(string whoIsCalling)
		{
			return getInstance().activeConnections.Count;
		}
		
		
		
		public static string[] getConnectionsName()
		{
			return ((string [])(getInstance()).activeConnections.ToArray(typeof(string)));
		}


		public void prompt(object LabelCTRL, EventArgs e)
		{
			bool cursorChanged = false;
			if(Cursor.Current == Cursors.WaitCursor)
			{
				Cursor.Current = Cursors.Default;
				cursorChanged = true;
			}
			
			DialogResult r = MessageBox.Show(
				currentlyAsking+"\r\nAllow Evvaro to use this connection for automatic download ?", 
				"New Internet connection found ",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Question,
				MessageBoxDefaultButton.Button1);
			
			if(r	==	DialogResult.Yes)
				temporaryReturn = true;
			else
				temporaryReturn = false;

			if(cursorChanged)
				Cursor.Current = Cursors.WaitCursor;
		}
		private DateTime LastWebRequestDate = DateTime.MinValue;

		Hashtable connectionName = new Hashtable();

		private SystemState[] statesMonitor = new SystemState[10];
		private System.Threading.Timer tmr;

		private void init()
		{
			// On older systems no status notifications or timer are set up, and the list is
			// refreshed only when asked for.
			if(Environment.OSVersion.Version.Major < 5)// Windows CE or such.
				return;

			statesMonitor[0] = new SystemState(SystemProperty.ConnectionsBluetoothCount);
			statesMonitor[1] = new SystemState(SystemProperty.ConnectionsCellularCount);
			statesMonitor[2] = new SystemState(SystemProperty.ConnectionsDesktopCount);
			statesMonitor[3] = new SystemState(SystemProperty.ConnectionsModemCount);
			statesMonitor[4] = new SystemState(SystemProperty.ConnectionsNetworkCount);
			statesMonitor[5] = new SystemState(SystemProperty.ConnectionsProxyCount);
			statesMonitor[6] = new SystemState(SystemProperty.ConnectionsUnknownCount);
			statesMonitor[7] = new SystemState(SystemProperty.ConnectionsVpnCount);
			statesMonitor[8] = new SystemState(SystemProperty.ConnectionsWanCount);
			statesMonitor[9] = new SystemState(SystemProperty.CradlePresent);

			for(int i=0;	i<statesMonitor.Length;		i++)
				statesMonitor[i].Changed	+=	new ChangeEventHandler(ConnectionManager2_Changed);

			// A single run after 60 seconds; updateActiveConnections sets the timer again each
			// time, making it a repeating refresh.
			tmr = new System.Threading.Timer(new TimerCallback(updateActiveConnections), null, 60000, -1);
		}
		private void ConnectionManager2_Changed(object sender, ChangeEventArgs args)
		{
			updateActiveConnections();
		}
		private void updateActiveConnections()
		{
			updateActiveConnections(null);
		}
		private void updateActiveConnections(object param)
		{
			if(Environment.OSVersion.Version.Major < 5)// Windows CE or such.
			{
				OpenNETCF.Net.AdapterCollection r = OpenNETCF.Net.Networking.GetAdapters();
				activeConnections.Clear();
				
				for(int i=0;i<r.Count;i++)
					if(r[i].CurrentIpAddress != "0.0.0.0")
					{ // There's a connection via the name r[i].Name;
						string key = r[i].Name;
						// Display names are looked up in the registry once per adapter and kept
						// for the life of the object.
						if(connectionName.Contains(key))
						{ // If we know this adapter
							key = (string)connectionName[key];
							activeConnections.Add(key);
						}
						else
						{// The name of this connection is unknown

							try{
								string	adapterIdString	=	"Comm\\"+r[i].Name;
								string	valueName		=	"DisplayName";
								RegistryKey adapterKey = Registry.LocalMachine.OpenSubKey(adapterIdString);
								object inObj	= adapterKey.GetValue(valueName);
								string outStr	= "";

								// An empty string value falls back to the adapter name; a
								// multi-string value is joined with leading spaces and may come
								// out empty.
								if(inObj.GetType() == typeof(string))
									if(((string)inObj).Length > 0)
										outStr = (string)inObj;
									else
										outStr = r[i].Name;

								if(inObj.GetType() == typeof(string[]))
								{
									// Here I keep all the non empty string.
									outStr = "";
									for(int strIndex = 0; strIndex<((string[])inObj).Length; strIndex++)
										if(((string[])inObj)[strIndex].Length > 0)
											outStr = outStr + " " + ((string[])inObj)[strIndex];
								}
								adapterKey.Close();
								adapterKey.Dispose();


								connectionName.Add(key, outStr);
								key = outStr;

							}
							catch{
								// Appearently it can not get the name of this connection
								connectionName.Add(key, key);
							}

							activeConnections.Add(key);

						}
					}
			}
			else
			{
				// The timer is held while the list is rebuilt and started again for another 60
				// seconds afterwards, so refreshes from events and the timer do not pile up.
				if(tmr != null)
					tmr.Change(Timeout.Infinite, Timeout.Infinite);
				activeConnections.Clear();
				if(SystemState.ConnectionsBluetoothCount>0)
					activeConnections.Add("Bluetooth");
				if(SystemState.ConnectionsCellularCount>0)
					activeConnections.Add("Cellular");
				// A device sitting in its cradle counts as a desktop connection even when the
				// count is zero.
				if(SystemState.ConnectionsDesktopCount>0 || SystemState.CradlePresent)
					activeConnections.Add("Desktop");
				if(SystemState.ConnectionsModemCount>0)
					activeConnections.Add("Modem");
				if(SystemState.ConnectionsNetworkCount>0)
					activeConnections.Add("Network (WiFi)");
				if(SystemState.ConnectionsUnknownCount>0)
					activeConnections.Add("Unknow");
				if(SystemState.ConnectionsVpnCount>0)
					activeConnections.Add("VPN");
				// Proxy is only listed when nothing else is active, since it normally rides on
				// another connection.
				if(SystemState.ConnectionsProxyCount>0 && activeConnections.Count == 0)
					activeConnections.Add("Proxy");

				if(tmr != null)
					tmr.Change(60000, Timeout.Infinite);

			}
		}


		private static ConnectionManager instance;
		// One caller at a time: threads starting together would each read the file, and the one
		// refused by the other's open would start over with empty lists and save them.
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public static ConnectionManager getInstance()
		{
			if(instance == null)
			{
				try{
					load();
				}
				catch(Exception)
				{
					instance = new ConnectionManager();
				}
			}
			return instance;
		}
	}
}
