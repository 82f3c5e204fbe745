using OpenNETCF.Win32;
using System.Threading;
using System.Runtime.InteropServices;
using System;

namespace TodayPlugInIntegration
{
	public class Manager
	{
		public Manager()
		{
		}

		private Guid smartphonePluginGUID = new Guid("{6C3B335B-4BE7-4744-A6AD-268075FFF87D}");

		[DllImport("aygshell.dll", EntryPoint = "SHOnPluginDataChange")] 
		private static extern int SHOnPluginDataChange(ref Guid clsid); 


		/// <summary>
		/// 10*60*1000 = 600000 ms, ten minutes between runs.
		/// </summary>
		int updateInterval = 10*60*1000;
		Evvaro.ChannelController m_ChannelController;

		public void setChannelController(Evvaro.ChannelController channelController)
		{
			m_ChannelController = channelController;
			refreshTmrCallBack = new TimerCallback(Update);
			// The timer is created disarmed and then started with due time 0, which runs Update at once,
			// and period -1 makes it one-shot; Update re-arms it after each run.
			refreshTmr = new Timer(refreshTmrCallBack, null, -1, -1);
			refreshTmr.Change(0, -1);
		}

		static Manager instance;
		public static Manager getInstance()
		{
			if (instance == null)
				instance = new Manager();
			return instance;
		}

		Timer refreshTmr;
		TimerCallback refreshTmrCallBack;

		private void Update(object param)
		{
			// Stopping the timer first keeps a slow fetch from overlapping another run, since it
			// is re-armed only after this run finishes.
			refreshTmr.Change(-1, -1);	// pause the timer from firing. Next try will be in updateInterval msec.
			
			try
			{
				RegistryKey today = Registry.CurrentUser.CreateSubKey(@"System\State\EvvaRo");
				// The key is closed in finally, so it is released even when fetching the next item
				// fails.
				try 
				{
					string[] item = m_ChannelController.getNextTodayItem();
					today.SetValue("LatestItemChannel", item[0]);
					today.SetValue("LatestItemTitle", item[1]);
				}
				catch (Exception x)
				{
					Utils2003.DebugLogger.getInstance().writeLine("Today plugin integration error : " + x.ToString());
				}
				finally 
				{
					today.Close();
				}
				// Still runs after a fetch failure, so the panel is told to redraw either way.
				SHOnPluginDataChange(ref smartphonePluginGUID);
			}
			catch (Exception x)
			{
				Utils2003.DebugLogger.getInstance().writeLine("Today plugin integration error : " + x.ToString());
			}
			
			refreshTmr.Change(updateInterval, -1);	// try again in 10 min.
		}


	}
}
