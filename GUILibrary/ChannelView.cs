/*
 * Shows one channel's items, one at a time, inside an ItemView, plus a per-channel separator page,
 * and builds the menu actions and toolbar buttons that fit whatever is being shown. setChannel
 * loads a Channel from ChannelManager and picks the first item, the last remembered item or the
 * separator page. setItem, the TOC click and the Next/Back handlers then move CurrentItemID,
 * re-register this view as observer of the shown Item, hand an HTML path to itemViewer and rebuild
 * actions through setActions. CurrentChannel, CurrentItemID and isViewingSeparator are shared by
 * every handler, so each one assumes setChannel has already run. When navigation runs past the
 * channel's items, the getNext, getPrevious and getPreviousChannelLastItem events pass control
 * back to the hosting navigation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Evvaro;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Text;
using System.Diagnostics;
using System.Threading;
using Microsoft.Win32;
using System.ComponentModel;

namespace GUILibrary
{
	/// <summary>
	/// Each time the shown item changes, the view detaches itself from the old Item's observator
	/// list and attaches to the new one through addObservator and removeObservator.
	/// </summary>
	public class ChannelView : GUILibrary.NavigationControl , Utils.ObservatorPattern.Observator
	{
		/// <summary>
		/// Wraps requestFirstItem in the TimerCallback(object) shape so it can be handed to a
		/// System.Threading.Timer; the object argument is ignored.
		/// </summary>
		private TimerCallback resetItem;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The folder controller given to the constructor (and to the base class); DogIt uses it
		/// for the folder picker and to add the subscribed channel to a folder locally.
		/// </summary>
		private FolderController fController; 		
		/// <summary>
		/// -1 means "no specific item": the first item is requested, or the separator page is
		/// shown. Every action handler acts on this ID.
		/// </summary>
		private int CurrentItemID =-1;
		/// <summary>
		/// Stays null until setChannel runs; most handlers dereference it without a check.
		/// </summary>
		private Channel CurrentChannel=null;
		/// <summary>
		/// Localized strings; most lookups pass the culture returned by
		/// LanguageManager.GetLanguageMui().
		/// </summary>
		System.Resources.ResourceManager resource = new System.Resources.ResourceManager("GUILibrary.StringsRessource", typeof(GUILibrary.ChannelView).Assembly);
	/// <summary>
	/// The next control in the navigation chain; its getNext/getPrevious events are wired back to
	/// this view in the constructor.
	/// </summary>
	private GUILibrary.ItemView itemViewer;
		/// <summary>
		/// True while the channel's separator page is shown instead of an item; it changes what
		/// Next, Back, the Center key and DownloadFailedImage do.
		/// </summary>
		public bool isViewingSeparator=false;
		/// <summary>
		/// Handlers are kept in fields so the same delegate instance backs both a menu ActionEntry
		/// and the matching itemViewer image button.
		/// </summary>
		private System.EventHandler BackHandler;
		private System.EventHandler NextHandler;
		private System.EventHandler editHandler;
		private System.EventHandler RefreshHandler;
		private System.EventHandler EmailHandler;
		private System.EventHandler BlogHandler;
		private System.EventHandler WebHandler;
		private System.EventHandler ForceDownloadHandler;
		private System.EventHandler StreamHandler;
		private System.EventHandler PlayHandler;
		private System.EventHandler PlayChannelHandler;
		private System.EventHandler dogItHandler;
		private System.EventHandler DeleteItemHandler;
		private System.EventHandler SaveHandler;
		private System.EventHandler buyHandler;
		private System.EventHandler setBackgroundHandler;
		private System.EventHandler hotHandler;
		/// <summary>
		/// Each ActionEntry starts with a resource key as its name, and reloadMUI replaces that
		/// name with the localized text.
		/// </summary>
		private ActionEntry DownloadFailedImageAction;
		private ActionEntry SaveAction;
		private ActionEntry DeleteItemAction;
		private ActionEntry BackAction;
		private ActionEntry NextAction;
		private ActionEntry EditAction;
		private ActionEntry refreshAction;
		private ActionEntry webAction;
		private ActionEntry streamAction;
		private ActionEntry forceDownloadAction;
		private ActionEntry blogAction;
		private ActionEntry emailAction;
		private ActionEntry playAction;
		private ActionEntry playChannelAction;
		private ActionEntry dogItaction;
		private ActionEntry buyAction;
		private ActionEntry setBackgroundAction;
		private ActionEntry hotAction;
		#region notify
		/// <summary>
		/// Observator callback from the observed Item; the body takes no action, so item
		/// notifications do not change what this view shows.
		/// </summary>
		public void notify(object sender, object param)
		{
			
		}
		#endregion 
		#region requestFirstItem
		/// <summary>
		/// Resolves the channel's first item, then runs setItem on the UI thread via Invoke when
		/// called from another thread. Any exception, including a null CurrentChannel, is caught
		/// and leaves the view unchanged.
		/// </summary>
		private void requestFirstItem(object param)
		{
			try
			{
				CurrentItemID = CurrentChannel.firstItem();
				// The EventHandler-shaped overload of setItem lets it run through Invoke, which on
				// the Compact Framework takes EventHandler delegates.
				if(CustomInvokeRequired())
					this.Invoke( new EventHandler(setItem)); 
				else
					setItem(null, null);
			}
			catch(Exception)
			{

			}
		}
		#endregion 
		#region ChannelView, init actions, set items(OK) 
		
		/// <summary>
		/// Order matters: InitActions must create the ActionEntry objects before any setActions or
		/// reloadMUI call, and itemViewer is linked as the next control with this view as its
		/// previous one.
		/// </summary>
		public ChannelView(Evvaro.FolderController folderCtrl):base(folderCtrl)
		{
			InitializeComponent();
			InitActions();
			Text = resource.GetString("ChannelView", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			resetItem = new TimerCallback(requestFirstItem);
			AutoHideTitle = false;
			fController = folderCtrl ;		
			itemViewer = new GUILibrary.ItemView();
			// Navigation requests raised inside ItemView come back here, so paging within the item
			// screen moves between this channel's items.
			itemViewer.getNext+=new EventHandler(itemViewer_getNext);
			itemViewer.getPrevious+=new EventHandler(itemViewer_getPrevious);
			itemViewer.setPreviousControl(this);
			setNextControl(itemViewer);
			// The TOC starts empty with actions disabled; fillTOC fills it on demand.
			toc.clearActions();
			toc.actionDisable=true;			
		}

		/// <summary>
		/// Adapter with the EventHandler signature, so requestFirstItem can marshal through Invoke;
		/// it re-reads CurrentItemID.
		/// </summary>
		private void setItem(object sender, EventArgs e)
		{
			setItem(CurrentItemID);
		}
		
		/// <summary>
		/// itemID -1 means "first item". For a temporary channel with a logged-in user, the first
		/// item is resolved and rendered from the temporary item path. For a non-temporary channel,
		/// the localized NoItem text is shown with channel-level actions. With no channel or no
		/// logged-in user, only the NoItem text is set and actions are left as they were. Any other
		/// ID becomes current, clears the separator flag and is rendered with item-level actions.
		/// </summary>
		private void setItem(int itemID)
		{
			// Detach from the item shown so far before switching; getItem can return null, which
			// is checked below.
			Item i = CurrentChannel.getItem(CurrentItemID);
			if(i != null)
				i.removeObservator(this);
			if(itemID == -1) // first
			{
				if(CurrentChannel != null && Evvaro.UserManager.getInstance().isUserLoggedIn())
				{
					// Only temporary channels resolve the first item here, and their HTML comes
					// from getItemPathTemp rather than getItemPath.
					if(CurrentChannel.isTemp)
					{
						itemID = CurrentChannel.firstItem();
						CurrentItemID = itemID;
						setTitle(CurrentChannel.Name,  Color.FromArgb(80,141,214), Color.White);
						itemViewer.setItemHtml(ChannelManager.getInstance().getItemPathTemp(CurrentChannel.ID, itemID) );
						setActions(CurrentChannel, itemID);
					}
				else
				{
						// Passing -1 makes setActions build the channel-level action set.
						itemViewer.setItemHtml(resource.GetString("NoItem", Evvaro.LanguageManager.getInstance().GetLanguageMui()));
						setActions(CurrentChannel, itemID);
				}
			}
			else
				itemViewer.setItemHtml(resource.GetString("NoItem"));
			}
			else
			{
				// Explicit item: it becomes current and leaves the separator page, and the view
				// starts observing it.
				CurrentItemID = itemID;
				isViewingSeparator = false;
				CurrentChannel.getItem(CurrentItemID).addObservator(this);
				setTitle(CurrentChannel.Name, Color.FromArgb(81,141,214), Color.White);
				itemViewer.setItemHtml( ChannelManager.getInstance().getItemPath( CurrentChannel.ID, itemID ) );
				setActions(CurrentChannel, CurrentItemID);
			}
        }
		#endregion
		/// <summary>
		/// The node's Tag holds the item ID stored by fillTOC, so a click shows that item before
		/// the base class handles the click.
		/// </summary>
		protected override void toc_TocNodeClicked(System.Windows.Forms.TreeNode clickedNode)
		{
		
			int itemID = (int)clickedNode.Tag;
			setItem(itemID);
			base.toc_TocNodeClicked (clickedNode);
		}

		
		#region setChannel
		/// <summary>
		/// Loads a channel and shows the first item (itemID -1) or the given one. The title falls
		/// back to the localized CurrentlyRefreshing text when ChannelManager returns no channel.
		/// In that case an explicit ID is still stored, but nothing is rendered.
		/// </summary>
		public void setChannel(int channelID, int itemID)
		{
			Cursor.Current = Cursors.WaitCursor;
			CurrentChannel = ChannelManager.getInstance().getChannel(channelID);
			if(CurrentChannel != null)
			setTitle(CurrentChannel.Name, Color.FromArgb(80,141,214), Color.White);
			else
			setTitle(resource.GetString("CurrentlyRefreshing", Evvaro.LanguageManager.getInstance().GetLanguageMui()), Color.FromArgb(80,141,214), Color.White);

			// The TOC is hidden before the content changes beneath it.
			EnsureTocIsNotVisible();
			if(itemID == -1) // first
				requestFirstItem(null);
			else
			{
				CurrentItemID = itemID;
				if(CurrentChannel != null)
					setItem(CurrentItemID);
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Opens a channel, refreshing it first if it has no items. OEM builds go to the first item
		/// or the last remembered one. Other builds show the separator page unless loadLastItem is
		/// set and ChannelManager remembers a last item.
		/// </summary>
		public void setChannel(int channelID, bool loadLastItem)
		{
			Cursor.Current = Cursors.WaitCursor;
			CurrentChannel = ChannelManager.getInstance().getChannel(channelID);

						// An empty item list triggers a blocking refresh on the UI thread, guarded
						// by the connection checks below.
						if(CurrentChannel.getItemIDList().Length == 0)
			{
				// With no connection available but at least one connection configured, the user is
				// asked whether to go online; answering No leaves the channel empty.
				if(!Evvaro.ConnectionManager.getInstance().isConnectionAvailable("FolderView - TocNode Clicked"))
				{
					if(  Evvaro.ConnectionManager.getConnectionsCount("Channelview set channel") > 0)
					{
						Cursor.Current = Cursors.Default;
						if (MessageBox.Show(Evvaro.LanguageManager.getInstance().getString("OpenOnline"), "", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
						{
							Cursor.Current = Cursors.WaitCursor;
							CurrentChannel.refreshChannel(false);
						}
					}
				}
				else
				{
					Cursor.Current = Cursors.WaitCursor;
					CurrentChannel.refreshChannel(false);
				}
				Cursor.Current = Cursors.WaitCursor;
			}
			
		
			
			
			if(CurrentChannel != null)
				setTitle(CurrentChannel.Name, Color.FromArgb(80,141,214), Color.White);
			else
				setTitle(resource.GetString("CurrentlyRefreshing", Evvaro.LanguageManager.getInstance().GetLanguageMui()), Color.FromArgb(80,141,214), Color.White);

			EnsureTocIsNotVisible();			
			// OEM builds never land on the separator page from here.
			if(Evvaro.ConfigManager.getInstance().getApplicationConfig().OEMBuild)
			{
				if(!loadLastItem)				
					requestFirstItem(null);
				else
				{
					// getLastItem returns -1 when no item is remembered, which falls back to the
					// first item.
					int itemID = ChannelManager.getInstance().getLastItem(channelID);
					if(itemID == -1)
						requestFirstItem(null);
					else
					{
						CurrentItemID = itemID;
						isViewingSeparator = false;
						setItem(CurrentItemID);
					}
				}
			}
			else
			{
				if(!loadLastItem)
				{
					// The separator page is an HTML file on disk; when it is missing, a fixed
					// message is shown instead.
					string path = CurrentChannel.getSeparatorPath();
					isViewingSeparator= true;
					if(System.IO.File.Exists(path))
						itemViewer.setItemHtml( path );
					else
						itemViewer.setItemHtml("This channel has never been completly refreshed. Therefore, the presentation page cannot be loaded");
					setActions(CurrentChannel, -1);
				}
				else
				{
					int itemID = ChannelManager.getInstance().getLastItem(channelID);
					if(itemID == -1)
					{
						string path = CurrentChannel.getSeparatorPath();
						isViewingSeparator= true;
						if(System.IO.File.Exists(path))
							itemViewer.setItemHtml( path ); 
						else
							itemViewer.setItemHtml("This channel has never been completly refreshed. Therefore, the presentation page cannot be loaded");
						setActions(CurrentChannel, -1);
					}
					else
					{
						isViewingSeparator=false;
						setItem(itemID);  
					}
				}
			}
			Cursor.Current = Cursors.Default;
		}
		/// <summary>
		/// Opens the channel without restoring the last item, so non-OEM builds land on the
		/// separator page.
		/// </summary>
		public void setChannel(int channelID)
		{
			setChannel(channelID, false);
		}
		/// <summary>
		/// Runs the modal Buy form. On Yes it syncs the user's hub with the web and refreshes the
		/// channel, then setChannel reloads it so content and actions match the new subscription
		/// state. The form is disposed either way.
		/// </summary>
		private void BuyClicked(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			GUILibrary.Forms.Buy buy= new GUILibrary.Forms.Buy(CurrentChannel.ID);
			Cursor.Current = Cursors.Default;
			if(buy.ShowDialog() ==DialogResult.Yes)
			{
				Cursor.Current = Cursors.WaitCursor;
				ChannelManager.getInstance().SyncMyHubWithWeb(false, Evvaro.UserManager.getInstance().UserID);
				CurrentChannel.refreshChannel(false);
				Cursor.Current = Cursors.Default;
				setChannel(CurrentChannel.ID);
			}
			buy.Dispose();
		}
		#endregion
		#region init actions(ok)
		/// <summary>
		/// Creates each handler delegate once, then the ActionEntry objects that wrap them, and
		/// ends with reloadMUI so the names shown are localized.
		/// </summary>
		private void InitActions()
		{
			BackHandler = new EventHandler(BackClicked);
			NextHandler = new EventHandler(NextClicked);
			editHandler = new EventHandler(EditChannel);
			RefreshHandler = new EventHandler(RefreshClicked);
			EmailHandler = new EventHandler(EmailClicked);
			BlogHandler = new EventHandler(BlogClicked);
			WebHandler = new EventHandler(WebClicked);
			ForceDownloadHandler = new EventHandler(ForceDownload);
			StreamHandler = new EventHandler(StreamClicked);
			PlayHandler = new EventHandler(PlayClicked);
			PlayChannelHandler = new EventHandler(PlayChannelClicked);
			dogItHandler = new EventHandler(DogItClicked);
			DeleteItemHandler =  new EventHandler(DeleteItemClicked);
			SaveHandler =  new EventHandler(SaveClicked);
			buyHandler = new EventHandler(BuyClicked);
			setBackgroundHandler = new EventHandler(SetBackgroundClicked);
			hotHandler = new EventHandler(HotItemClicked);
			// hotAction is not renamed in reloadMUI, so it keeps the literal name "Hot".
			hotAction =new ActionEntry("Hot", hotHandler);
			// This entry's handler is built inline rather than kept in a field; setActions also
			// creates a new EventHandler for the matching toolbar button on each call.
			DownloadFailedImageAction = new ActionEntry ("Redownload Failed Images", new EventHandler(DownloadFailedImage));
			setBackgroundAction = new ActionEntry("Set Background", setBackgroundHandler );
			SaveAction = new ActionEntry ("SaveEnclosure", SaveHandler);
			DeleteItemAction = new ActionEntry("DeleteItem", DeleteItemHandler);
			playChannelAction = new ActionEntry("PlayChannel", PlayChannelHandler);
			BackAction =  new ActionEntry("PreviousItem", BackHandler);
			NextAction = new ActionEntry("NextItem", NextHandler);
			EditAction = new ActionEntry("EditChannel", editHandler);
			refreshAction = new ActionEntry("RefreshNow", RefreshHandler);			
			webAction = new ActionEntry("OpenWeb",WebHandler);
			streamAction = new ActionEntry("StreamPodcast", StreamHandler);
			forceDownloadAction = new ActionEntry("ForceDownload", ForceDownloadHandler);
			blogAction = new ActionEntry("BlogThis", BlogHandler);
			emailAction = new ActionEntry("EmailThis", EmailHandler);
			playAction = new ActionEntry("PlayPodcast", PlayHandler);
			dogItaction = new ActionEntry("DogIt", dogItHandler);
			buyAction = new ActionEntry("Buy", buyHandler);
			reloadMUI();
		}
#endregion
		#region reloadMUI
		/// <summary>
		/// Re-reads each action's display name for the current language. An exception stops at the
		/// failing entry: earlier names are updated and later ones keep their previous text.
		/// </summary>
		public override void reloadMUI()
		{
			try
			{ 	
				DownloadFailedImageAction.Name= resource.GetString("RedownloadFailedImages", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				setBackgroundAction.Name = resource.GetString("SetBackground", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				SaveAction.Name = resource.GetString("SaveEnclosure", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				DeleteItemAction.Name= resource.GetString("DeleteItem", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				playChannelAction.Name= resource.GetString("PlayChannel", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				BackAction.Name=  resource.GetString("PreviousItem", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				NextAction.Name=  resource.GetString("NextItem", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				EditAction.Name=  resource.GetString("EditChannel", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				refreshAction.Name =  resource.GetString("RefreshNow", Evvaro.LanguageManager.getInstance().GetLanguageMui());			
				webAction.Name = resource.GetString("OpenWeb", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				streamAction.Name = resource.GetString("StreamPodcast", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				forceDownloadAction.Name = resource.GetString("ForceDownload", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				blogAction.Name = resource.GetString("BlogThis", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				emailAction.Name = resource.GetString("EmailThis", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				playAction.Name= resource.GetString("PlayPodcast", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				dogItaction.Name = resource.GetString("DogIt", Evvaro.LanguageManager.getInstance().GetLanguageMui());
				buyAction.Name = resource.GetString("Buy", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			}
			catch
			{
			}
		}
		#endregion 
		#region DownloadFailedImage(ok)
		/// <summary>
		/// On an item, asks for confirmation, retries that item's failed images and re-renders it
		/// through setItem. On the separator page it retries every item that has a failed image,
		/// then rebuilds the channel-level actions so the failed-images action reflects what
		/// remains. Both prompts default to No.
		/// </summary>
		private void DownloadFailedImage(object sender, EventArgs e)
		{
			if(!isViewingSeparator)
			{
			Cursor.Current =Cursors.Default;
			DialogResult r=  MessageBox.Show(resource.GetString("ConfirmDownloadImage", Evvaro.LanguageManager.getInstance().GetLanguageMui()),"" , MessageBoxButtons.YesNo, MessageBoxIcon.Question , MessageBoxDefaultButton.Button2);
			if(r == DialogResult.Yes)
			{
				Cursor.Current=Cursors.WaitCursor;
				CurrentChannel.getItem(CurrentItemID).TryToDownloadFailedImages();
				setItem(CurrentItemID);	
				Cursor.Current =Cursors.Default;
			}
			}
			else
			{
				Cursor.Current =Cursors.Default;
				DialogResult r= MessageBox.Show("Would you like to download all failed images from this channel?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question , MessageBoxDefaultButton.Button2); 
				if(r == DialogResult.Yes)
				{
					Cursor.Current =Cursors.WaitCursor;
					// Example: items [4, 7, 9] with only 7 failed means only item 7 gets
					// TryToDownloadFailedImages.
					int[] itemsIDList  = CurrentChannel.getItemIDList();
					for(int i =0; i< itemsIDList.Length;i++)
						if(CurrentChannel.getItem(itemsIDList[i]).hasFailedImage())
							CurrentChannel.getItem(itemsIDList[i]).TryToDownloadFailedImages();					
					setActions(CurrentChannel, -1);
					Cursor.Current =Cursors.Default;
				}
			}
		}
		#endregion
		#region SaveClicked(ok)

		/// <summary>
		/// For a channel the user is not subscribed to, the online podcast address is opened
		/// externally and any failure is shown with the full exception text. For subscribed
		/// channels the channel downloads the enclosure and the user is told.
		/// </summary>
		private void SaveClicked(object sender, System.EventArgs e)
		{
			if(!ChannelManager.getInstance().isUserSubscribed(CurrentChannel.ID))
			{
				try
				{
					OpenNETCF.Diagnostics.Process.Start( ChannelManager.getInstance().getOnlinePodcast(CurrentChannel.ID, CurrentItemID));
				}
				catch(Exception ex)
				{
					MessageBox.Show(string.Format("Error : \r\n{0}", ex), "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
				}
				
			}
			else
			{
				CurrentChannel.ForceDownload(CurrentItemID);
			MessageBox.Show(resource.GetString("EnclosureDownload", Evvaro.LanguageManager.getInstance().GetLanguageMui()), "Information", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			}
		}
		#endregion
		#region setActions (Actions buttons that would be available for each item) (OK)
		/// <summary>
		/// Rebuilds both the menu (addAction) and the itemViewer toolbar from scratch; the order of
		/// calls is the order shown. Back always comes first and Next last. Non-temporary channels
		/// get playback, edit, refresh and sharing actions. Temporary channels get Buy or DogIt
		/// plus sharing. Passing -1 selects the separator variant.
		/// </summary>
		private void setActions(Channel chn, int itemID)
		{  
			clearActions();
			itemViewer.clearActions();
			addAction(BackAction);
			itemViewer.addAction(imgBackVista, BackHandler);
			// A null item (for example on the separator page) means no podcast actions are added.
			Item i = chn.getItem(itemID);
			if(i  != null )
			{
				string podcastPath=i.getPodcastPath();
				if(podcastPath.StartsWith("http://"))
				{
					addAction(streamAction);
					itemViewer.addAction(imgStream, StreamHandler);
					addAction(SaveAction);
					itemViewer.addAction(imgSave, SaveHandler);
				}
				else if(podcastPath.Length > 0)
				{
					addAction(playAction);
					itemViewer.addAction(imgPlayBlue, PlayHandler);
					addAction(DeleteItemAction);
				}
			}
			if(chn.isTemp == false) // custom channel
			{
                // Play Channel appears only when the channel reports an available podcast.
                if(chn.isPodcastAvailable())
				{
					addAction(playChannelAction);
					itemViewer.addAction(imgPlayGreen, PlayChannelHandler);
				}
				addAction(EditAction);
				addAction(refreshAction);
				if(itemID != -1)
				{
					addAction(webAction);
					itemViewer.addAction(imgWeb, WebHandler);
					// OEM builds leave out the Hot and Set Background actions on items.
					if(!Evvaro.ConfigManager.getInstance().getApplicationConfig().OEMBuild)
					{
						addAction(hotAction);
						itemViewer.addAction(imgHot, hotHandler);
						if(chn.containImage())
						{
							itemViewer.addAction(imgSetBackground, setBackgroundHandler);
							addAction(setBackgroundAction);  
						}
					}
					addAction(blogAction);
					itemViewer.addAction(imgBlog, BlogHandler);
					addAction(emailAction);
					
					itemViewer.addAction(imgEmail, EmailHandler);
					// Failed-image retry takes precedence: an item with a failed image shows that
					// action instead of Buy, even on an expired subscription.
					if(i != null && i.hasFailedImage())	
					{
						addAction(DownloadFailedImageAction);
						itemViewer.addAction(imgFailed, new EventHandler(DownloadFailedImage));
					}
					else if(chn.isSubscriptionExpired())
					{
						addAction(buyAction);
						itemViewer.addAction(imgBuy, buyHandler);
					}
				}
				else
				{
					// Separator variant: Buy, background and a channel-wide failed-image scan.
					if(chn.isSubscriptionExpired())
					{
						addAction(buyAction);
						itemViewer.addAction(imgBuy, buyHandler);
					}
					if(chn.containImage())
					{
						itemViewer.addAction(imgSetBackground, setBackgroundHandler);
						addAction(setBackgroundAction);  
					}

					// separator
					int[] itemIDs = chn.getItemIDList();
					bool isFailedImage=false;
					// The scan stops at the first item with a failed image; for IDs [5, 9, 12]
					// where 9 failed, only items 5 and 9 are checked.
					for(int k =0; k <itemIDs.Length && isFailedImage == false; k++)
						if(chn.getItem(itemIDs[k]).hasFailedImage())
						
							isFailedImage=true;
					if(isFailedImage)	
					{
						addAction(DownloadFailedImageAction);
						itemViewer.addAction(imgFailed, new EventHandler(DownloadFailedImage));
					}
				}
				
			}
			else // it's a temp channel
			{
				// Temporary channel: Buy replaces DogIt when the subscription has expired, and the
				// web, blog and email actions need an actual item.
				if(i != null)
				{
					if(chn.isSubscriptionExpired())
					{
						addAction(buyAction);
						itemViewer.addAction(imgBuy, buyHandler);
					}
					else
					{
						addAction(dogItaction);
						itemViewer.addAction(imgDogIt, dogItHandler);
					}
					addAction(webAction);
					itemViewer.addAction(imgWeb, WebHandler);
					addAction(blogAction);
					itemViewer.addAction(imgBlog, BlogHandler);
					addAction(emailAction);
					itemViewer.addAction(imgEmail, EmailHandler);
				}
				else
					if(chn.isSubscriptionExpired())
					{
						addAction(buyAction);
						itemViewer.addAction(imgBuy, buyHandler);
					}
					else
					{
						addAction(dogItaction);
						itemViewer.addAction(imgDogIt, dogItHandler); 
					}
			}
	
			// Added last, so Next is the right-aligned toolbar button and the final menu entry.
			addAction(NextAction);
			itemViewer.addRightAlignedAction(imgNextVista, NextHandler);
		}
		#endregion
		#region DeleteItemClicked (UI to suppress a mp3) (OK)
		/// <summary>
		/// Dividing by 1024 twice turns bytes into megabytes; 5242880 bytes shows as "5 mB". After
		/// deletion the actions are rebuilt from the item's podcast path.
		/// </summary>
		private void DeleteItemClicked(object sender, EventArgs e)
		{
			string PodcastSize = (Evvaro.ChannelManager.getInstance().getChannel(CurrentChannel.ID).getPodcastSize(CurrentItemID) / 1024/ 1024).ToString()+ " mB";
			
			if (MessageBox.Show(resource.GetString("DeleteConfirm", Evvaro.LanguageManager.getInstance().GetLanguageMui()) + PodcastSize + ".", "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
			{
				Cursor.Current= Cursors.WaitCursor;
				CurrentChannel.deletePodcast(CurrentItemID);
				setActions(CurrentChannel, CurrentItemID);
				Cursor.Current= Cursors.Default;
			}
		}
		#endregion
		#region PlayChannelClicked (OK) 
		private void PlayChannelClicked(object sender, EventArgs e)
		{
			// An empty playlist path means the channel has nothing to play, which triggers the
			// warning instead of launching a player.
			string playListPath = Evvaro.PlaylistManager.getInstance().generateChannelPlaylist(CurrentChannel.ID);
			if(playListPath.Length > 0)
				OpenNETCF.Diagnostics.Process.Start(playListPath);
			else
			MessageBox.Show(resource.GetString("NoItemToPlay", Evvaro.LanguageManager.getInstance().GetLanguageMui()), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);	
		}

		#endregion 
		#region NextClicked(OK)
		/// <summary>
		/// Menu Next and Back share the routines that handle the itemViewer events, so both paths
		/// behave the same.
		/// </summary>
		private void NextClicked(object sender, EventArgs e)
		{
			this.itemViewer_getNext(null,null);
		}
		#endregion
		#region BackClicked(OK) 
		private void BackClicked(object sender, EventArgs e)
		{
			itemViewer_getPrevious(null, null);
        }
		#endregion
		#region getCurrentChannelID
		/// <summary>
		/// Requires setChannel to have run; with no channel loaded this throws.
		/// </summary>
		public int getCurrentChannelID()
		{
				return CurrentChannel.ID;
		}
		#endregion 
		#region SetBackgroundClicked
		/// <summary>
		/// When DisplayImageViewerHelp is set, a help dialog comes first and Cancel aborts. The
		/// ImageViewer then opens modally for the current item.
		/// </summary>
		private void SetBackgroundClicked(object sender, EventArgs e)
		{
			bool showNextScreen=true;
			if(Evvaro.ConfigManager.getInstance().getApplicationConfig().DisplayImageViewerHelp)
			{
				Cursor.Current = Cursors.Default;
				GUILibrary.Forms.ImageViewerHelp f = new GUILibrary.Forms.ImageViewerHelp();
				if(f.ShowDialog()== DialogResult.Cancel)
					showNextScreen =false;
				f.Dispose();
			}
			if(showNextScreen)
			{
			Cursor.Current = Cursors.Default;
			GUILibrary.Forms.ImageViewer imgViewer = new GUILibrary.Forms.ImageViewer(CurrentChannel.ID, CurrentItemID);
			imgViewer.ShowDialog();
			imgViewer.Dispose();
			}
		}
#endregion 
		
		#region EditChannel
		/// <summary>
		/// Modal settings dialog for the current channel; the view is not reloaded afterwards.
		/// </summary>
		private void EditChannel(object sender, EventArgs e)
		{
			GUILibrary.Forms.ChannelSettings ed = new GUILibrary.Forms.ChannelSettings(CurrentChannel.ID);
			ed.ShowDialog();
			ed.Dispose();
		}
#endregion 
#region forcedownload
		private void ForceDownload(object sender, EventArgs e)
		{
		CurrentChannel.ForceDownload(CurrentItemID);
		}
#endregion 
#region Dogit
		/// <summary>
		/// Subscribes to a channel, ignoring subscription errors, then syncs, refreshes and files
		/// it. The server is told about the folder only when folderID is not -1, but the local
		/// folder controller is always called. Finally the channel is opened at its first item.
		/// </summary>
		public void DogIT(int channelID, int folderID)
		{
			try
			{
				ChannelManager.getInstance().subscribeToChannel(channelID);
			}
			catch{}
			ChannelManager.getInstance().fastSync(Evvaro.UserManager.getInstance().UserID);
			ChannelManager.getInstance().refreshChannel(channelID);
			if(folderID != -1)
				WebServiceManager.addChannelToFolder(channelID, folderID);
			fController.addChannelListToFolder(folderID, new int[]{channelID});
			setChannel(channelID, -1);			
		}
		/// <summary>
		/// Lets the user pick a folder and subscribes the current channel into it. Errors from the
		/// dialog or subscription are reported by the inner catch, and the actions are still
		/// rebuilt afterwards so the buttons match the new state.
		/// </summary>
		private void DogItClicked(object sender, EventArgs e)
		{
			try
			{
				try
				{
					Cursor.Current = Cursors.Default;
					GUILibrary.Forms.SelectFolder selectFolder;
					selectFolder = new GUILibrary.Forms.SelectFolder(fController);
					if(selectFolder.ShowDialog() == DialogResult.OK)
					{
						Cursor.Current = Cursors.WaitCursor;
						int folderID = selectFolder.getSelectedFolder(); 
						DogIT(CurrentChannel.ID, folderID);
						Cursor.Current = Cursors.Default;
					}
					selectFolder.Dispose();
					
				}
                catch(Exception ex)
				{
					Cursor.Current = Cursors.Default;
					MessageBox.Show("Error :\r\n" + ex.Message); 
                }
				clearActions(); 
				itemViewer.clearActions();
				setActions(CurrentChannel, CurrentItemID);
			}
			catch(Exception ex)
			{
				MessageBox.Show("Error : \r\n" + ex.Message,"Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			}
			Cursor.Current = Cursors.Default; 
		}
#endregion 

		
		#region WebClicked
		/// <summary>
		/// Blocking refresh, then setChannel reloads the channel, which lands on the separator page
		/// in non-OEM builds.
		/// </summary>
		private void RefreshClicked(object sender, EventArgs e)
		{
			Cursor.Current=Cursors.WaitCursor;
			CurrentChannel.refreshChannel(false);
			Cursor.Current=Cursors.Default;
			setChannel(CurrentChannel.ID);
		}
		private void WebClicked(object sender, EventArgs e)
		{
			try
			{
			// Opens the item's full link with the shell handler; failures are shown as a message.
			OpenNETCF.Diagnostics.Process.Start(ChannelManager.getInstance().getFullItemLink(CurrentChannel.ID, CurrentItemID));
		    }
			catch(Exception ex)
			{		 
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			}
		}
		#endregion 

		/// <summary>
		/// Sends the current item as a "hot" item. After an optional help dialog (Cancel aborts),
		/// it fetches the online HTML and drops everything up to and including the first
		/// "&lt;/font&gt;" (7 characters). It then prefixes a header linking to the channel and
		/// queues a HotItem with the item's metadata. addHotItem returning true shows HotSent,
		/// otherwise HotSaved.
		/// </summary>
		private void HotItemClicked(object sender, System.EventArgs e)
		{
			try
			{
				bool showNextScreen=true;
				if(Evvaro.ConfigManager.getInstance().getApplicationConfig().DisplayHotItemHelp)
				{
					Cursor.Current = Cursors.Default;
					GUILibrary.Forms.ThatsHot sendAsHot = new GUILibrary.Forms.ThatsHot();
					if(sendAsHot.ShowDialog()== DialogResult.Cancel)
						showNextScreen=false;
					sendAsHot.Dispose();
				}
				if(showNextScreen)
				{
					Cursor.Current = Cursors.WaitCursor; 
					string html = ChannelManager.getInstance().getOnlineItem(CurrentChannel.ID, CurrentItemID); 
					Item currentItem = CurrentChannel.getItem(CurrentItemID);
					// Example: for "<font>x</font>body", IndexOf gives 7 and Substring(14) keeps
					// "body"; if the marker is absent, IndexOf gives -1 and the first six
					// characters are dropped.
					int icon = html.IndexOf("</font>");
					html = "<html><body><b>From <a href=\"http://www.evvaro.example/c/" + CurrentChannel.ID +"\">" + CurrentChannel.Name + "</a><br>" + html.Substring(icon +7);
					HotItem hi = new HotItem();
					hi.channelID = CurrentChannel.ID;
					hi.HTML = html;
					hi.itemLink = currentItem.getFullLink();
					hi.itemMD5= currentItem.getMD5();
					hi.itemTitle= currentItem.getName();
					hi.podcastLink = currentItem.getOnlinePodcast();
					if(Evvaro.OutboxManager.getInstance().addHotItem(hi))
					{
						Cursor.Current = Cursors.Default;
						MessageBox.Show(Evvaro.LanguageManager.getInstance().getString("HotSent"));
					}
					else
					{
						Cursor.Current = Cursors.Default;
						MessageBox.Show(Evvaro.LanguageManager.getInstance().getString("HotSaved"));
					}
				}
			}
			catch(Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error : \r\n" + ex.ToString());
			}
			Cursor.Current = Cursors.Default;
		}

		private void BlogClicked(object sender, EventArgs e)
		{
			// The item's online HTML becomes the post body and the item name its title.
			GUILibrary.SelectBlog f = new GUILibrary.SelectBlog();
			string emailBody = ChannelManager.getInstance().getOnlineItem(CurrentChannel.ID, CurrentItemID);
			f.setItem(CurrentChannel.getItem(CurrentItemID).getName(), emailBody);
			Cursor.Current = Cursors.Default;
			f.ShowDialog();
			f.Dispose();
		}

		private void PlayClicked(object sender, EventArgs e)
		{
			try
			{
				// The local podcast path is opened with whatever program the shell associates with
				// it.
				OpenNETCF.Diagnostics.Process.Start( ChannelManager.getInstance().getPodcastPath(CurrentChannel.ID, CurrentItemID));
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message,  "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation,MessageBoxDefaultButton.Button1);
			}
		}

		private void StreamClicked(object sender, EventArgs e)
		{
			// Hands the podcast path, an http path according to setActions, to PlaylistManager for
			// streaming.
			Evvaro.PlaylistManager.getInstance().stream(ChannelManager.getInstance().getPodcastPath(CurrentChannel.ID, CurrentItemID));
		}


		private void EmailClicked(object sender, EventArgs e)
		{
			// Created outside the try so it is disposed even when loading the item fails.
			SendEmail f = new SendEmail();
			try
			{
				string emailBody = ChannelManager.getInstance().getOnlineItem(CurrentChannel.ID, CurrentItemID);
				Item CurrentItem = CurrentChannel.getItem(CurrentItemID);
				f.setItemInformation(CurrentChannel.ID, CurrentItem.getName(), emailBody, CurrentItem.getOnlinePodcast(), CurrentItem.getFullLink());
				Cursor.Current = Cursors.Default;
				f.ShowDialog();
				
			}
			catch(Exception ex)
			{
				Cursor.Current = Cursors.Default;
				MessageBox.Show("Error :\r\n" + ex.Message);
			}
			f.Dispose();
		}

		#region events
		/// <summary>
		/// Raised when navigation runs past this channel's items; the host decides what to show
		/// next.
		/// </summary>
		public override event System.EventHandler getNext;
		/// <summary>
		/// Asks the host to open the previous channel at its last item.
		/// </summary>
		public event System.EventHandler getPreviousChannelLastItem;
		public override event System.EventHandler getPrevious;
		#endregion
		/// <summary>
		/// Back navigation steps to ChannelManager.getNextItem for the current ID. In OEM builds,
		/// running out of items raises getPreviousChannelLastItem. In other builds, running out
		/// shows the separator page. Going back again from the separator leaves the channel:
		/// FastNavigation raises getPrevious, otherwise getPreviousChannelLastItem.
		/// </summary>
		private void itemViewer_getPrevious(object sender, EventArgs e)
		{
			if(CurrentChannel != null)
			{
				if(Evvaro.ConfigManager.getInstance().getApplicationConfig().OEMBuild)
				{
					int itemID = ChannelManager.getInstance().getNextItem(CurrentChannel.ID, CurrentItemID);
					if(itemID == -1) 
					{
						if(getPreviousChannelLastItem!= null)
							getPreviousChannelLastItem(this,null);
					}
					else
					{
						// Move the observer registration from the old item to the new one before
						// rendering.
						Item i = CurrentChannel.getItem(CurrentItemID);
						if(i != null)
							i.removeObservator(this);
						CurrentItemID = itemID;
						CurrentChannel.getItem(CurrentItemID).addObservator(this);
						itemViewer.setItemHtml( ChannelManager.getInstance().getItemPath(CurrentChannel.ID, CurrentItemID) );
						setActions(CurrentChannel, CurrentItemID);
					}
				}
				else
				{
					if(!isViewingSeparator)
					{
						int itemID = ChannelManager.getInstance().getNextItem(CurrentChannel.ID, CurrentItemID);
						if(itemID == -1) // no next item
						{
							if(isViewingSeparator)
							{
								if(getPreviousChannelLastItem!= null)
									getPreviousChannelLastItem(this,null);
							}
							else
							{
								// Past the last item in this direction, the separator page is
								// shown with channel-level actions.
								string path = CurrentChannel.getSeparatorPath();
								isViewingSeparator = true;
								if(System.IO.File.Exists(path))
									itemViewer.setItemHtml( path );
								else
									itemViewer.setItemHtml("This channel has never been completly refreshed. Therefore, the presentation page cannot be loaded");
								setActions(CurrentChannel, -1);								
							}
						}
						else
						{

							Item i = CurrentChannel.getItem(CurrentItemID);
							if(i != null)
								i.removeObservator(this);
							
							CurrentItemID = itemID;
							CurrentChannel.getItem(CurrentItemID).addObservator(this);
							itemViewer.setItemHtml( ChannelManager.getInstance().getItemPath(CurrentChannel.ID, CurrentItemID) );
							setActions(CurrentChannel, CurrentItemID);
						}
					}
					else // display channelview 
					{
						if(Evvaro.ConfigManager.getInstance().getApplicationConfig().FastNavigation)
						{
							if(getPrevious != null)
								getPrevious(null, null);
						}
						else
						{
							if (getPreviousChannelLastItem!= null)
								getPreviousChannelLastItem(this,null);
						}
						
					}
				}
			}
        }

		/// <summary>
		/// Forward navigation steps to ChannelManager.getPreviousItem, and -1 raises getNext for
		/// the host. From the separator, FastNavigation raises getNext at once; otherwise it enters
		/// the first item, or raises getNext if the channel is empty. With no channel loaded,
		/// getNext is raised. Exceptions are only logged.
		/// </summary>
		private void itemViewer_getNext(object sender, EventArgs e)
		{
			try
			{
				if(CurrentChannel != null)
			{			
				if(Evvaro.ConfigManager.getInstance().getApplicationConfig().OEMBuild)
				{
					int itemID = ChannelManager.getInstance().getPreviousItem(CurrentChannel.ID, CurrentItemID);
					
					if(itemID == -1) // no next item
					{
						if(getNext!= null)
							getNext(this,null);
					}
					else
					{
						Item i = CurrentChannel.getItem(CurrentItemID);
						if(i != null)
							i.removeObservator(this);
						CurrentItemID = itemID;
						CurrentChannel.getItem(CurrentItemID).addObservator(this);
						string path  = ChannelManager.getInstance().getItemPath(CurrentChannel.ID, CurrentItemID);
						itemViewer.setItemHtml(path);
						setActions(CurrentChannel, CurrentItemID);
					}
				}
				else
				{
					if(!isViewingSeparator)
					{
						int itemID = ChannelManager.getInstance().getPreviousItem(CurrentChannel.ID, CurrentItemID);
						if(itemID == -1) // no next item
						{
							if(getNext!= null)
								getNext(this,null);
						}
						else
						{
							Item i = CurrentChannel.getItem(CurrentItemID);
							if(i != null)
								i.removeObservator(this);
							CurrentItemID = itemID;
							CurrentChannel.getItem(CurrentItemID).addObservator(this);
							string path  = ChannelManager.getInstance().getItemPath(CurrentChannel.ID, CurrentItemID);
							itemViewer.setItemHtml(path);
							setActions(CurrentChannel, CurrentItemID);
						}
					}
					else // display channelview 
					{
						if(Evvaro.ConfigManager.getInstance().getApplicationConfig().FastNavigation)
						{
							if(getNext != null)
								getNext(this, null);
						}
						else
						{
							// firstItem returns -1 for an empty channel, so navigation moves past
							// it.
							int itemID2 = CurrentChannel.firstItem();
							if(itemID2 == -1)
							{
								if(getNext!= null)
									getNext(this,null);
							}
							else
							{
								Item i = CurrentChannel.getItem(CurrentItemID);
								if(i != null)
									i.removeObservator(this);
								CurrentItemID = itemID2;
								CurrentChannel.getItem(CurrentItemID).addObservator(this);
								string path  = ChannelManager.getInstance().getItemPath(CurrentChannel.ID, CurrentItemID);

								// Clear the flag before rendering so later Next/Back calls treat
								// the view as being on an item.
								isViewingSeparator=false;
								itemViewer.setItemHtml(path);
								setActions(CurrentChannel, CurrentItemID);
							}
						}
					}
				}
			}
				else
				{
					if(getNext!= null)
						getNext(this,null);
				}
			}
			catch(Exception ex)
			{
				Utils2003.DebugLogger.getInstance().writeLine("Error itemView_getNext : " + ex.ToString());
			}
		}
		 
		/// <summary>
		/// Adds one TOC node per item, walking the ID list from the end, so [3, 8, 11] becomes
		/// nodes 11, 8, 3. Unread items get image 7 and read items image 6. Each Tag holds the item
		/// ID that toc_TocNodeClicked reads back. On any failure the partial TOC is cleared and
		/// hidden.
		/// </summary>
		public override void fillTOC()
		{
			try
			{
				int[] itemIDs = ChannelManager.getInstance().getItemIDList(CurrentChannel.ID);
				for (int i = itemIDs.Length -1 ; i >= 0 ; i--)
				{
                    string title = ChannelManager.getInstance().getItemTitle(CurrentChannel.ID, itemIDs[i]);
					TreeNode tn =new TreeNode(title);
					bool isUnread=false;
					if(ChannelManager.getInstance().getChannel(CurrentChannel.ID).getItem(itemIDs[i]).getRead()==false)
					{
						isUnread=true;
						tn.ImageIndex = 7;
						tn.SelectedImageIndex=7;
					}
					else
					{
                        tn.ImageIndex = 6;
						
						tn.SelectedImageIndex=6;
								}
					tn.Tag = itemIDs[i];
					toc.addItem(tn);
				}
			}
			catch(Exception)
			{
				toc.Clear();
				EnsureTocIsNotVisible();
			}
		}
		/// <summary>
		/// With the title selected, Left and Right raise getPrevious and getNext to change channel.
		/// With FastNavigation, Center on the item area first goes to the base class; if that
		/// leaves it unhandled, Center toggles between the separator page and the first item (the
		/// separator side is skipped in OEM builds). Any key still unhandled goes to the base
		/// class, and an exception reports the key as unhandled.
		/// </summary>
		public override bool SendKey(MoveDirection direction)
		{
			try
			{
				bool isHandled=false;
				if(selected ==SelectedControl.Title)
				{
					if(direction == MoveDirection.Center)
					{
					}
					if(direction == MoveDirection.Left)
					{
						isHandled=true;
						if(getPrevious!=null)
							getPrevious(null, null);
					}
					if(direction == MoveDirection.Right)
					{
						isHandled=true;
						if(getNext!=null)
							getNext(null, null);
					}
				}
				else if(direction == MoveDirection.Center && Evvaro.ConfigManager.getInstance().getApplicationConfig().FastNavigation)
				{
					isHandled= base.SendKey(direction);
					if(!isHandled)
					{
						if(isViewingSeparator)
					{
						// An empty channel moves on to the next one rather than leaving the
						// separator page.
						int itemID2 = CurrentChannel.firstItem();
						if(itemID2 == -1)
						{
							if(getNext!= null)
								getNext(this,null);
						}
						else
						{
							Item i = CurrentChannel.getItem(CurrentItemID);
							if(i != null)
								i.removeObservator(this);
							CurrentItemID = itemID2;
							CurrentChannel.getItem(CurrentItemID).addObservator(this);
							string path  = ChannelManager.getInstance().getItemPath(CurrentChannel.ID, CurrentItemID);

							isViewingSeparator=false;
							itemViewer.setItemHtml(path);
							setActions(CurrentChannel, CurrentItemID);
						}
					}
					else if(!Evvaro.ConfigManager.getInstance().getApplicationConfig().OEMBuild)
					{
						string path = CurrentChannel.getSeparatorPath();
						isViewingSeparator= true;
						if(System.IO.File.Exists(path))
							itemViewer.setItemHtml( path ); 
						else
							itemViewer.setItemHtml("This channel has never been completly refreshed. Therefore, the presentation page cannot be loaded");
						setActions(CurrentChannel, -1);
					}
					}
				}				
				if(!isHandled)
					isHandled= base.SendKey (direction);				
				return isHandled;        
			}
            catch(Exception)
			{
				return false;
			}
		}
		 

		public override bool SendMouseDown(Point point)
		{
			// A tap the base class ignores counts as a Center key when it lands below the title
			// band and its selection borders, with the TOC hidden and the item area selected. With
			// a 20-pixel title and 2-pixel border, that means y of at least 24. A title shorter
			// than 1 pixel counts as no title.
			bool isHandled =  base.SendMouseDown (point);
			if(!isHandled)
				if(point.Y >= (pnlTitle.Height + titleSelectedBorderWidth*2) ||pnlTitle.Height <1)
					if(!isTocVisible() && selected == SelectedControl.Item) 
						isHandled = SendKey (MoveDirection.Center);
			return isHandled;
		}
		/// <summary>
		/// The components container is released only on explicit disposal.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		
		/// <summary>
		/// Only creates the empty components container that Dispose releases.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
        }
		#endregion
	}
}
