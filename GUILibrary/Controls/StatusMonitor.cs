/*
 * Shows a status strip with an icon for the overall device state on the left and four labelled
 * figures in two columns to its right: podcasts and images queued for download, download speed,
 * and channels in queue. Figures come from the ChannelManager, DownloadManager and other
 * singletons, either when a manager notifies this control as its observer or when a one-shot
 * timer, started by EnsureItsRunning, re-arms itself each second. Both paths push requests onto a
 * synchronized stack and drain it through refreshDataFromStack, which only one caller runs at a
 * time. A changed figure invalidates only its own region, and OnPaint draws the strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evvaro;
using Utils.ObservatorPattern;
using DownloadManager;
using System.Collections;
using System.Threading;
using System.Resources;
using GUILibrary;

namespace GUILibrary.Controls
{
	public class StatusMonitor : System.Windows.Forms.Control, Utils.ObservatorPattern.Observator
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Loaded once per type from the StatusMonitor resource set; OnPaint picks one of them by
		/// currentStatus.
		/// </summary>
		private static System.Drawing.Image evvaroLogo;
		private static System.Drawing.Image noConnection;
		private static System.Drawing.Image diskSpace;
		private static System.Drawing.Image outbox;

		private System.Threading.Timer tmrStatusRefresh;
		private TimerCallback tmrCallbackStatusRefresh;


		static StatusMonitor()
		{
			ResourceManager rsc = new ResourceManager("GUILibrary.StatusMonitor", typeof(StatusMonitor).Assembly);

			evvaroLogo = (System.Drawing.Image) rsc.GetObject("logo");
			noConnection = (System.Drawing.Image)rsc.GetObject("no-connection");
			diskSpace = (System.Drawing.Image)rsc.GetObject("disk");
			outbox = (System.Drawing.Image)rsc.GetObject("outbox");
		}


		/// <summary>
		/// Last values read from the managers; refreshDataFromStack compares new readings with
		/// these to decide which region to repaint.
		/// </summary>
		private int channelInQueue = 0;
		private int podcastInQueue = 0;
		private int imageInQueue = 0;
		private GeneralStatus currentStatus = GeneralStatus.EveryThingIsFine;

		Font baseFont = new Font(FontFamily.GenericSerif, 8f, FontStyle.Regular);
		Brush baseBrush = new SolidBrush(Color.DarkBlue);

		/// <summary>
		/// stringheight is one text line's height; middleTextX is where the right-hand column of
		/// figures starts.
		/// </summary>
		private int stringheight = 0;
		private bool dataRefreshing = false;
		private int middleTextX = 0;

		/// <summary>
		/// Byte total and tick count at the previous speed sample.
		/// </summary>
		private long lastTotal = 0;
		private int oldTick = Environment.TickCount;
		private int speedInKBps = 0;

		/// <summary>
		/// Pending requests, wrapped by Stack.Synchronized because both notify and the timer
		/// callback push to it.
		/// </summary>
		private Stack stuffToUpdate = Stack.Synchronized(new Stack());
		/// <summary>
		/// Guards dataRefreshing, and guards timerDisposed together with the timer's Change and
		/// Dispose calls.
		/// </summary>
		private object refreshLock = new object();
		private bool timerDisposed = false;

		private string enclosureMonitor = "";
		private string imageMonitor = "";
		private string speedMonitor = "";
		private string channelMonitor = "";

		/// <summary>
		/// The timer starts disarmed, so nothing refreshes on a clock until EnsureItsRunning is
		/// called. Manager notifications can arrive as soon as this control is registered.
		/// </summary>
		public StatusMonitor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			tmrCallbackStatusRefresh = new TimerCallback(updateStatus);
			tmrStatusRefresh = new System.Threading.Timer(tmrCallbackStatusRefresh, null, Timeout.Infinite, Timeout.Infinite);

			loadMUI();

			ChannelManager.getInstance().addObservator((Observator) this);
			DownloadManager.DownloadManager.getInstance().addObservator((Observator) this);

			stringheight = (int) CreateGraphics().MeasureString("C", baseFont).Height;
			// The column starts at the midpoint of the space right of the square icon: Width 240
			// and Height 30 give (240-34)/2+34 = 137.
			middleTextX = ((this.Width - this.Height - 4) / 2) + this.Height + 4;
		}

		#region Observer Implementation
		/// <summary>
		/// Routes by the sender's exact runtime type, so a subclass of either manager pushes
		/// nothing, then drains the stack at once.
		/// </summary>
		public void notify(Object sender, Object param)
		{
			if (sender.GetType() == typeof(DownloadManager.DownloadManager))
			{
				stuffToUpdate.Push((object)StatusMonitorObservedData.DownloadQueue);
			}
		
			if (sender.GetType() == typeof(ChannelManager))
			{
				stuffToUpdate.Push((object)StatusMonitorObservedData.ChannelQueue);
			}

			refreshDataFromStack();
		}
		#endregion

		#region Timer refresh
		public void EnsureItsRunning()
		{
			// Arms a single firing after one second; updateStatus then re-arms itself after each
			// run.
			tmrStatusRefresh.Change(1000, Timeout.Infinite);
		}

		public void StopRefreshing()
		{
			tmrStatusRefresh.Change(Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// Disarms first and re-registers with ChannelManager if it no longer lists this observer.
		/// It then queues channel, speed and device requests, drains them, and arms again for one
		/// second. The stack is LIFO, so DeviceStatus is handled first. The download queue is
		/// refreshed only through notify.
		/// </summary>
		private void updateStatus(object param)
		{
			armTimer(Timeout.Infinite);

			if (!ChannelManager.getInstance().isCurrentObservator((Utils.ObservatorPattern.Observator) this))
			{
				ChannelManager.getInstance().addObservator((Utils.ObservatorPattern.Observator) this);
				stuffToUpdate.Push((object)StatusMonitorObservedData.ChannelQueue);
			}

			stuffToUpdate.Push((object)StatusMonitorObservedData.ChannelQueue);
			stuffToUpdate.Push((object)StatusMonitorObservedData.DownloadSpeed);
			stuffToUpdate.Push((object)StatusMonitorObservedData.DeviceStatus);
			refreshDataFromStack();

			armTimer(1000);
		}

		/// <summary>
		/// Checking timerDisposed under the lock Dispose uses stops a callback that is still
		/// running from calling Change on a disposed timer, which would throw
		/// ObjectDisposedException.
		/// </summary>
		private void armTimer(int dueTime)
		{
			lock (refreshLock)
			{
				if (!timerDisposed)
					tmrStatusRefresh.Change(dueTime, Timeout.Infinite);
			}
		}

		/// <summary>
		/// Test-and-set: the first caller gets true. A caller arriving during a drain gets false
		/// and leaves its requests for the running loop, or for the next drain if that loop has
		/// already found the stack empty.
		/// </summary>
		private bool claimRefresh()
		{
			lock (refreshLock)
			{
				if (dataRefreshing)
					return false;
				dataRefreshing = true;
				return true;
			}
		}
		#endregion

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			// Keeps middleTextX in step with the size, for the invalidation regions.
			this.middleTextX = ((this.Width - this.Height - 4) / 2) + this.Height + 4;
		}


		/// <summary>
		/// Pops until the stack is empty, recomputing each requested value and flagging a region
		/// only when its value changed; duplicate requests just recompute. Exceptions are swallowed
		/// and dataRefreshing is cleared afterwards in every case, so a failing manager call does
		/// not block later refreshes.
		/// </summary>
		private void refreshDataFromStack()
		{
			if (claimRefresh())
			{
				try
				{
					bool refreshMain = false;
					bool RefreshTop = false;
					bool RefreshBottom = false;
					bool RefreshMiddleTop = false;
					bool RefreshMiddleBottom = false;

					while (stuffToUpdate.Count != 0)
					{
						switch((StatusMonitorObservedData)stuffToUpdate.Pop())
						{
							case StatusMonitorObservedData.ChannelQueue:
								int oldChannelInQueue = this.channelInQueue;
								this.channelInQueue = Evvaro.ChannelManager.getInstance().getNbItemInQueue();
								if (this.channelInQueue != oldChannelInQueue)
									RefreshBottom = true;
								break;
							case StatusMonitorObservedData.DeviceStatus:
								// Precedence: NoDiskSpace overrides NoConnection, which is set
								// when no connection is available or none is counted; Outbox
								// applies only when neither was set.
								GeneralStatus oldstatus = this.currentStatus;
								this.currentStatus = GeneralStatus.EveryThingIsFine;

								if (Evvaro.ConnectionManager.getInstance().isConnectionAvailable("StatusMonitorRefresh"))
									{}
								else
									this.currentStatus = GeneralStatus.NoConnection;

								if (ConnectionManager.getConnectionsCount("StatusMonitorRefresh") > 0)
								{
								}
								else
									this.currentStatus = GeneralStatus.NoConnection;

								if (DiskSpaceManager.getInstance().isEnoughtSpaceAvailable(1048576))
									{}
								else
									this.currentStatus = GeneralStatus.NoDiskSpace;

								if (this.currentStatus == GeneralStatus.EveryThingIsFine)
									if (OutboxManager.getInstance().haveItemInQueue())
										this.currentStatus = GeneralStatus.Outbox;

								if (this.currentStatus != oldstatus)
									refreshMain = true;
								break;
							case StatusMonitorObservedData.DownloadQueue:
								int oldImageInQueue = this.imageInQueue;
								this.imageInQueue = DownloadManager.DownloadManager.getInstance().getImageInQueue();
								if (oldImageInQueue != this.imageInQueue)
									RefreshMiddleBottom = true;
								
								int oldPodcastInQueue = this.podcastInQueue;
								this.podcastInQueue = DownloadManager.DownloadManager.getInstance().getPodcastToDownloadCount();
								if (this.podcastInQueue != oldPodcastInQueue)
									RefreshMiddleTop = true;
								break;
							case StatusMonitorObservedData.DownloadSpeed:
								// Kilobytes per second since the last sample, with integer
								// division by 1024 done first: 512000 new bytes over 2000 ticks
								// gives 500 / 2.0 = 250. The first sample measures from
								// construction, with lastTotal 0.
								long Total = DownloadManager.DownloadManager.getInstance().getDownloadedBytes();
								int newTick = Environment.TickCount;
								double duration = ((newTick-this.oldTick)*1.0/1000.0);
								int oldspeedInKBps = this.speedInKBps;
								this.speedInKBps = (int) ( ((Total - this.lastTotal)/1024) / (duration) );

								if (this.speedInKBps != oldspeedInKBps)
									RefreshTop = true;
								
								oldTick = newTick;
								this.lastTotal = Total;
								break;
						}
					}

					if (refreshMain)
					{
						// The warning appears only when the status changes to NoDiskSpace, because
						// refreshMain is set only on a change.
						if (this.currentStatus == GeneralStatus.NoDiskSpace)
							MessageBox.Show("You are running low of disk space");
						
						Rectangle iconPosition = new Rectangle(2, 2, this.Height -4, this.Height -4);
						Invalidate(iconPosition);
					}


					if (RefreshMiddleTop)
					{
						// These regions match OnPaint. The left column runs from x = Height to
						// middleTextX and the right column from middleTextX to the right edge; the
						// top line is at y = 2 and the bottom line at 4 + stringheight.
						Rectangle position = new Rectangle(this.Height, 2, this.middleTextX - this.Height, stringheight);
						Invalidate(position);
					}
					if (RefreshMiddleBottom)
					{
						Rectangle position = new Rectangle(this.Height, 4 + stringheight, this.middleTextX - this.Height, stringheight);
						Invalidate(position);
					}

					if (RefreshTop)
					{
						Rectangle position = new Rectangle(this.middleTextX, 2, this.Width - middleTextX, stringheight);
						Invalidate(position);
					}
					if (RefreshBottom)
					{
						Rectangle position = new Rectangle(this.middleTextX, 4 + stringheight, this.Width - middleTextX, stringheight);
						Invalidate(position);
					}


				}
				catch {}
				lock (refreshLock)
				{
					dataRefreshing = false;
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The flag is set and the timer disposed under refreshLock, so armTimer sees the
				// flag before it calls Change. The control then unregisters from both managers and
				// frees its font and brush.
				lock (refreshLock)
				{
					timerDisposed = true;
					tmrStatusRefresh.Dispose();
				}
				ChannelManager.getInstance().removeObservator((Observator) this);
				DownloadManager.DownloadManager.getInstance().removeObservator((Observator) this);
				baseFont.Dispose();
				baseBrush.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		/// <summary>
		/// Two measured text lines plus 7 px: the lines at y = 2 and y = 4 + h end at 4 + 2h and
		/// leave 3 px below, so a 13 px line gives 33.
		/// </summary>
		public int getMinimumHeight()
		{
			int height = 0;

			height += (int)CreateGraphics().MeasureString("Connection", this.baseFont).Height;

			height *= 2;

			height += 7;

			return height;
		}

		/// <summary>
		/// Reads the four label prefixes in the culture LanguageManager reports; OnPaint appends
		/// the figures to them.
		/// </summary>
		public void loadMUI()
		{
			ResourceManager rsc = new ResourceManager("GUILibrary.StringsRessource", typeof(StatusMonitor).Assembly);

			this.enclosureMonitor = rsc.GetString("EnclosureMonitor", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.imageMonitor = rsc.GetString("ImageMonitor", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.speedMonitor = rsc.GetString("SpeedMonitor", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.channelMonitor = rsc.GetString("ChannelMonitor", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.Invalidate();
		}


		protected override void OnPaint(PaintEventArgs pe)
		{
			// The icon is a square of side Height - 4 inset 2 px. An exception while drawing it is
			// swallowed so the text still draws.
			Rectangle iconPosition = new Rectangle(2, 2, this.Height-4, this.Height-4);
			try
			{
				switch(this.currentStatus)
				{
					case GeneralStatus.EveryThingIsFine:
					{
						pe.Graphics.DrawImage(StatusMonitor.evvaroLogo, iconPosition, new Rectangle(0, 0, evvaroLogo.Width, evvaroLogo.Height), GraphicsUnit.Pixel);
						break;
	
					}
					case GeneralStatus.NoConnection:
					{
						pe.Graphics.DrawImage(StatusMonitor.noConnection, iconPosition, new Rectangle(0, 0, noConnection.Width, noConnection.Height), GraphicsUnit.Pixel);
						break;
					}
					case GeneralStatus.NoDiskSpace:
					{
						pe.Graphics.DrawImage(StatusMonitor.diskSpace, iconPosition, new Rectangle(0, 0, diskSpace.Width, diskSpace.Height), GraphicsUnit.Pixel);
						break;
					}
					case GeneralStatus.Outbox:
					{
						pe.Graphics.DrawImage(StatusMonitor.outbox, iconPosition, new Rectangle(0, 0, outbox.Width, outbox.Height), GraphicsUnit.Pixel);
						break;
					}

				}
			}
			catch (System.Exception)
			{}


			float loopInsideHeight = pe.Graphics.MeasureString("C", this.baseFont).Height;

			pe.Graphics.DrawString(enclosureMonitor + this.podcastInQueue, this.baseFont, this.baseBrush, this.Height, 2);
			pe.Graphics.DrawString(imageMonitor + this.imageInQueue, this.baseFont, this.baseBrush, this.Height, 4 + loopInsideHeight);

			// Recomputed locally with the same formula as the middleTextX field.
			int middleTextX = ((this.Width - this.Height - 4) / 2) + this.Height + 4;
			pe.Graphics.DrawString(speedMonitor + this.speedInKBps + " kB/s", this.baseFont, this.baseBrush, middleTextX, 2);
			pe.Graphics.DrawString(channelMonitor + this.channelInQueue, this.baseFont, this.baseBrush, middleTextX, 4 + loopInsideHeight);

			base.OnPaint (pe);
		}
	}
}
