using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;

using OpenNETCF.Diagnostics;
using OpenNETCF.Win32;

namespace Evvaro
{
    /// <summary>
    /// Main window. It runs login or first-use setup, owns the controllers and the folder view, and
    /// routes keys, touches and menu commands to that view.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Off by default and changed only through mnuGesture.
        /// </summary>
        private bool gestureMode = false;

        private System.Windows.Forms.MainMenu mainMenu1;
        private ChannelController channelController;
        private System.Windows.Forms.MenuItem mnuSetting;
        private System.Windows.Forms.MenuItem mnuLogout;
        private UserController userController;
        private FolderController folderController;
        private System.Windows.Forms.MenuItem mnuLanguage;
        private System.Windows.Forms.MenuItem mnuSepartor2;
        private System.Windows.Forms.MenuItem mnuDiscover;
        private System.Windows.Forms.MenuItem mnuDiscNewest;
        private System.Windows.Forms.MenuItem mnuDiscPopular;
        private System.Windows.Forms.MenuItem mnuDiscSuggestions;
        private System.Windows.Forms.MenuItem mnuDiscSearch;
        private System.Windows.Forms.MenuItem mnuPlaylist;
        private System.Windows.Forms.MenuItem mnuPlsAudio;
        private System.Windows.Forms.MenuItem mnuPlsVideo;
        private System.Windows.Forms.MenuItem mnuManagement;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem mnuClose;
        private System.Windows.Forms.MenuItem mnuEditor;
        private System.Windows.Forms.MenuItem mnuGesture;
        private System.Windows.Forms.MenuItem mnuDownloadSettings;
        private System.Windows.Forms.MenuItem mnuChannelRefresh;
        private System.Windows.Forms.MenuItem mnuPodcastQueue;
        private System.Windows.Forms.MenuItem mnuMemory;
        private System.Windows.Forms.MenuItem mnuConnection;
        private System.Windows.Forms.MenuItem mnuUserProfile;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem mnuAbout;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem mnuImageQueue;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem mnuStatusMonitor;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem mnuEnlargeTitleBar;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem mnu1Thread;
        private System.Windows.Forms.MenuItem mnu2Thread;
        private System.Windows.Forms.MenuItem mnu3Thread;
        private System.Windows.Forms.MenuItem menuItem10;
        private System.Windows.Forms.MenuItem menuItem9;
        private GUILibrary.FolderView mainView;
        private Point startMousePosition;

        private TextWriter wri;
        private System.Threading.Timer keyEmulatorTimer;

        /// <summary>
        /// Maps keys to view moves: Up and Down to kLEFT and kRIGHT, Left and Right to PREVIOUS and
        /// NEXT, Select to ENTER. Other keys do nothing. Touch gestures and the key emulator come
        /// through here as well. The lock on mainView is held for the whole move, so code locking
        /// the same object cannot interleave with it.
        /// </summary>
        void EventHandler(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            System.Threading.Monitor.Enter(mainView);
            Cursor.Current = Cursors.WaitCursor;
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Up:
                    if (mainView != null)
                    {
                        int tick = Environment.TickCount;
                        mainView.SendKey(GUILibrary.MoveDirection.kLEFT);
                    }
                    break;
                case System.Windows.Forms.Keys.Down:
                    if (mainView != null)
                    {
                        int tick = Environment.TickCount;
                        mainView.SendKey(GUILibrary.MoveDirection.kRIGHT);
                    }
                    break;
                case System.Windows.Forms.Keys.Left:
                    if (mainView != null)
                    {
                        int tick = Environment.TickCount;
                        mainView.SendKey(GUILibrary.MoveDirection.PREVIOUS);
                    }
                    break;
                case System.Windows.Forms.Keys.Right:
                    if (mainView != null)
                    {
                        int tick = Environment.TickCount;
                        mainView.SendKey(GUILibrary.MoveDirection.NEXT);
                    }
                    break;
                case System.Windows.Forms.Keys.Select:
                    if (mainView != null)
                    {
                        int tick = Environment.TickCount;
                        mainView.SendKey(GUILibrary.MoveDirection.ENTER);
                    }
                    break;
            }

            Cursor.Current = Cursors.Default;
            System.Threading.Monitor.Exit(mainView);
        }

        /// <summary>
        /// Skips setSize when the view already fills the client area, avoiding a needless relayout.
        /// </summary>
        private void Form1_refreshGUI(object sender, EventArgs e)
        {
            if (mainView.Width == this.ClientSize.Width && mainView.Height == this.ClientSize.Height)
                return;
            mainView.setSize(this.ClientSize.Width, this.ClientSize.Height);
        }

        private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.terminateSafely();
        }

        /// <summary>
        /// Not saved to config, so every start begins with gestures off.
        /// </summary>
        private void mnuGesture_Click(object sender, System.EventArgs e)
        {
            mnuGesture.Checked = !mnuGesture.Checked;
            this.gestureMode = mnuGesture.Checked;
        }

        /// <summary>
        /// Startup order matters. login can replace channelController and folderController, so they
        /// are created here only if login left them null. Everything that captures them, such as
        /// the Today integration and the folder view, comes after. login leaves the cursor at
        /// Default, hence the repeated WaitCursor.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            this.userController = new UserController();
            this.login(null, null);

            Cursor.Current = Cursors.WaitCursor;

            if(channelController == null)
                channelController = new ChannelController();
            Cursor.Current = Cursors.WaitCursor;
            channelController.startSync();
            channelController.startRefreshingChannels();

            Cursor.Current = Cursors.WaitCursor;

            if (folderController == null) folderController = new FolderController();
            Cursor.Current = Cursors.WaitCursor;

            this.checkEnlargeTitleBar();
            this.checkStatusMonitor();
            this.checkDownloadThreadCount();

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // The Today plugin is offered only on the "pocketpc" platform. Elsewhere the
                // gesture entries are removed and a home plugin is offered instead. In both cases
                // the install entry appears only if the CAB lies in the Plugin folder beside the
                // executable and its registry key is absent. An existing key means the plugin is
                // installed, and the key is just closed.
                if (OpenNETCF.EnvironmentEx.PlatformName.ToLower().Equals("pocketpc"))
                {
                    string location = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
                    string directory = System.IO.Path.GetDirectoryName(location);

                    if (System.IO.File.Exists(System.IO.Path.Combine(directory, @"Plugin\EvvaroTodayPlugin.CAB")))
                    {
                        RegistryKey rKey = Registry.LocalMachine.OpenSubKey("\\SOFTWARE\\Apps\\BRIRAVIA Evvaro Today Plugin");

                        if (rKey == null)
                        {
                            MenuItem item = new MenuItem();
                            item.Text = "Install Today Plugin";
                            item.Click += new System.EventHandler(installItem_Click);
                            menuItem6.MenuItems.Add(item);
                        }
                        else rKey.Close();
                    }
                }
                else
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // With mnuGesture removed, gestureMode can never be switched on outside
                    // "pocketpc".
                    mnuManagement.MenuItems.Remove(menuItem8);
                    mnuManagement.MenuItems.Remove(mnuGesture);

                    string location = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
                    string directory = System.IO.Path.GetDirectoryName(location);

                    if (System.IO.File.Exists(System.IO.Path.Combine(directory, @"Plugin\HomescreenCab.CAB")))
                    {
                        RegistryKey rKey = Registry.LocalMachine.OpenSubKey("\\SOFTWARE\\Apps\\BRIRAVIA EvvaroHome");
                        if (rKey == null)
                        {
                            MenuItem item = new MenuItem();
                            item.Text = "Install Home Plugin";
                            item.Click += new System.EventHandler(installHomeItem_Click);

                            menuItem6.MenuItems.Add(item);
                        }
                        else rKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.ToString());
            }

            Cursor.Current = Cursors.WaitCursor;

            // Called for its side effect of creating the playlist singleton before the view is
            // built.
            PlaylistManager.getInstance();

            Cursor.Current = Cursors.WaitCursor;
            channelController.synced += new ChannelController.ChannelsSynced(channelController_synced);

            TodayPlugInIntegration.Manager.getInstance().setChannelController(channelController);

            Cursor.Current = Cursors.WaitCursor;

            // The view needs both controllers, so it must come after login and the null checks
            // above.
            this.mainView = new GUILibrary.FolderView(folderController, channelController);

            HardWareKeyHandler.HardWareKeyHandler.getInstance().setControl(mainView);
            HardWareKeyHandler.HardWareKeyHandler.getInstance().openTodayScreen +=new System.EventHandler(Form1_openTodayScreen);

            this.mainView.Location = new Point(0, 0);

            Cursor.Current = Cursors.WaitCursor;

            this.Controls.Add(this.mainView);
            this.mainView.setSize(this.ClientSize.Width, this.ClientSize.Height);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);

            Cursor.Current = Cursors.WaitCursor;
            this.ReSetView();

            HardWareKeyHandler.HardWareKeyHandler.getInstance().mouseUp += new HardWareKeyHandler.PointHandler(Form1_mouseUp);
            HardWareKeyHandler.HardWareKeyHandler.getInstance().mouseDown += new HardWareKeyHandler.PointHandler(Form1_mouseDown);
            UpdateManager.getInstance().startLooking();

            Cursor.Current = Cursors.WaitCursor;
            channelController.checkAllChannelPodcast();

            // Runs after the view exists so reloadMUI reaches it too.
            loadMui();
            
            this.Focus();
            mainView.showMyHub();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Only a width change triggers a resize here. Form1_refreshGUI compares height as well.
        /// </summary>
        private void Form1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (mainView.Width != this.ClientSize.Width)
                this.mainView.setSize(this.ClientSize.Width, this.ClientSize.Height);
        }

        /// <summary>
        /// Both instruction boxes are modal, so the CAB starts only after they are dismissed.
        /// Process.Start hands the .CAB file to the shell to install. The entry is then removed so
        /// the install cannot be started twice in this session.
        /// </summary>
        private void installItem_Click(object sender, EventArgs e)
        {
            string location = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;
            string directory = System.IO.Path.GetDirectoryName(location);

            System.Windows.Forms.MessageBox.Show("The today plugin installation will begin when you’ll click ok.\r\nTo activate the plugin :"+
                "\r\nGo to Windows Start Menu \r\n-> Settings -> Personnal \r\nTab -> Today\r\n", "Instruction",
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, 
                System.Windows.Forms.MessageBoxDefaultButton.Button1);
            
            System.Windows.Forms.MessageBox.Show("Validate that Evvaro plugin\r\nis checked in the items tab\r\nand close the form.\r\nThe today plugin will then be displayed", "Instruction", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);


            Process.Start(System.IO.Path.Combine(directory, @"Plugin\EvvaroTodayPlugin.CAB"));

            if (sender.GetType() == typeof(System.Windows.Forms.MenuItem))
                menuItem6.MenuItems.Remove((System.Windows.Forms.MenuItem)sender);
        }

        private void installHomeItem_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("The smartphone home plugin will be available soon", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Opens the item chosen on the Today screen, inside the folder that contains its channel.
        /// </summary>
        private void Form1_openTodayScreen(object sender, EventArgs e)
        {
            this.Focus();
            int channelID = channelController.getTodayPluginChannelID();
            int itemID = channelController.getTodayPluginItemID();
            int folderID = folderController.getContainingFolder(channelID);

            mainView.setFolderChannelItem(folderID, channelID, itemID);
        }

        /// <summary>
        /// In gesture mode only the start point is recorded and the press is claimed. A touch at or
        /// below the form height leaves Point.Empty, which mouseUp reads as no gesture; a press
        /// exactly at (0,0) counts as none as well. Otherwise the press goes to the view only if it
        /// falls inside its bounds, edges included, translated to view coordinates, and the view's
        /// answer is returned.
        /// </summary>
        private bool Form1_mouseDown(System.Drawing.Point point)
        {
            bool ok = false;

            if (this.gestureMode)
            {
                if (point.Y < this.Height)
                {
                    this.startMousePosition = point;
                    ok = true;
                }
                else
                    this.startMousePosition = Point.Empty;
            }
            else
                if (mainView.Top <= point.Y && mainView.Bottom >= point.Y
                    && mainView.Left <= point.X && mainView.Right >= point.X)
                    ok = mainView.SendMouseDown(new Point(point.X - mainView.Location.X, point.Y - mainView.Location.Y));

            return ok;
        }

        /// <summary>
        /// Turns a press and release pair into one navigation key. A move of more than 10 px on
        /// either axis is a swipe in the dominant direction. For example, (100,100) to (150,120)
        /// gives deltaX 50 and deltaY 20, so Right, which the view gets as NEXT. Equal lengths such
        /// as (20,20) or (-20,20) send nothing. A short move counts as a tap only if one axis moved
        /// under 6 px, so (8,3) selects and (8,8) sends nothing. The return is true for every
        /// release handled in gesture mode, even one that sends no key.
        /// </summary>
        private bool Form1_mouseUp(System.Drawing.Point point)
        {
            bool isOk = false;

            if (this.gestureMode && point.Y < this.Height && startMousePosition != Point.Empty)
            {
                isOk = true;

                int deltaX = point.X - this.startMousePosition.X;
                int deltaY = point.Y - this.startMousePosition.Y;

                int xLength = deltaX;
                if (xLength < 0) xLength *= -1;

                int yLength = deltaY;
                if (yLength < 0) yLength *= -1;

                if (xLength > 10 || yLength > 10)
                {
                    if (xLength > yLength)
                    {
                        if (deltaX > 0)
                            EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right));
                        else
                            EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Left));

                    }

                    if (yLength > xLength)
                    {
                        if (deltaY > 0)
                            EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Down));
                        else
                            EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Up));
                    }
                }
                else
                    if (xLength < 6 || yLength < 6)
                        this.EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Select));
            }

            return isOk;
        }

        private void ReSetView()
        {
            bool doItJustOnce = false;

            if (channelController.getChannelIdList().Length == 0)//it's a new account...
            {
            }

            if (!doItJustOnce)
                mainView.setFolder(folderController.getCurrentFolder(), -1);
        }

        /// <summary>
        /// Rebuilt on every opening, so the editor submenu follows the view's current actions and
        /// the language list marks the current language. Clearing first keeps entries from piling
        /// up.
        /// </summary>
        private void mnuSetting_Popup(object sender, System.EventArgs e)
        {
            mnuEditor.MenuItems.Clear();

            GUILibrary.ActionEntry[] itemList = mainView.getLeftMenuAction();
            for (int loop = 0; loop < itemList.Length; loop++)
                mnuEditor.MenuItems.Add(this.getMenuItem(itemList[loop]));

            mnuLanguage.MenuItems.Clear();
            String[] tab = LanguageManager.getInstance().getAvailableLanguage();
            for(int loop=0;loop< tab.Length;loop++)
            {
                MenuItem item = new MenuItem();
                item.Text = tab[loop];
                if(LanguageManager.getInstance().isCurrentLanguage(tab[loop]))
                    item.Checked = true;
                else
                    item.Checked = false;
                item.Click += new System.EventHandler(this.menuItem_Click);
                mnuLanguage.MenuItems.Add(item);
            }
        }

        /// <summary>
        /// Recursive copy of an action tree. SubActions must not be null. An action without a
        /// callback is shown but does nothing when clicked.
        /// </summary>
        private MenuItem getMenuItem(GUILibrary.ActionEntry toConvert)
        {
            MenuItem item = new MenuItem();
            item.Text = toConvert.Name;
            if (toConvert.callback != null)
                item.Click += toConvert.callback;
            item.Checked = toConvert.isChecked;

            for (int loop = 0; loop < toConvert.SubActions.Length; loop++)
                item.MenuItems.Add(this.getMenuItem(toConvert.SubActions[loop]));

            return item;
        }

        void channelController_synced(int[] channelIDList)
        {
            folderController.addChannelListToRoot(channelIDList);
        }

        /// <summary>
        /// The item's text is the language name itself and is passed unchanged to the language
        /// manager.
        /// </summary>
        private void menuItem_Click(object sender, System.EventArgs e)
        {
            LanguageManager.getInstance().SetLanguageMui(((MenuItem)sender).Text);
            this.loadMui();
        }

        #region Code generated by the Windows Forms Designer

        /// <summary>
        /// Builds the menu tree with texts from the default resources. loadMui replaces most of
        /// them once the language is known.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuSetting = new System.Windows.Forms.MenuItem();
            this.mnuEditor = new System.Windows.Forms.MenuItem();
            this.mnuSepartor2 = new System.Windows.Forms.MenuItem();
            this.mnuDiscover = new System.Windows.Forms.MenuItem();
            this.mnuDiscNewest = new System.Windows.Forms.MenuItem();
            this.mnuDiscPopular = new System.Windows.Forms.MenuItem();
            this.mnuDiscSuggestions = new System.Windows.Forms.MenuItem();
            this.mnuDiscSearch = new System.Windows.Forms.MenuItem();
            this.mnuPlaylist = new System.Windows.Forms.MenuItem();
            this.mnuPlsAudio = new System.Windows.Forms.MenuItem();
            this.mnuPlsVideo = new System.Windows.Forms.MenuItem();
            this.mnuManagement = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mnuChannelRefresh = new System.Windows.Forms.MenuItem();
            this.mnuPodcastQueue = new System.Windows.Forms.MenuItem();
            this.mnuImageQueue = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.mnuDownloadSettings = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.mnu1Thread = new System.Windows.Forms.MenuItem();
            this.mnu2Thread = new System.Windows.Forms.MenuItem();
            this.mnu3Thread = new System.Windows.Forms.MenuItem();
            this.mnuEnlargeTitleBar = new System.Windows.Forms.MenuItem();
            this.mnuStatusMonitor = new System.Windows.Forms.MenuItem();
            this.mnuMemory = new System.Windows.Forms.MenuItem();
            this.mnuConnection = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mnuUserProfile = new System.Windows.Forms.MenuItem();
            this.mnuAbout = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.mnuGesture = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnuLanguage = new System.Windows.Forms.MenuItem();
            this.mnuLogout = new System.Windows.Forms.MenuItem();
            this.mnuClose = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();

            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.mnuSetting);
            resources.ApplyResources(this.menuItem1, "menuItem1");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click_1);
            resources.ApplyResources(this.mnuSetting, "mnuSetting");
            this.mnuSetting.MenuItems.Add(this.mnuEditor);
            this.mnuSetting.MenuItems.Add(this.mnuSepartor2);
            this.mnuSetting.MenuItems.Add(this.mnuDiscover);
            this.mnuSetting.MenuItems.Add(this.mnuPlaylist);
            this.mnuSetting.MenuItems.Add(this.mnuManagement);
            this.mnuSetting.MenuItems.Add(this.menuItem10);
            this.mnuSetting.MenuItems.Add(this.menuItem9);
            this.mnuSetting.Click += new System.EventHandler(this.mnuDownloadSettings_Click);
            resources.ApplyResources(this.mnuEditor, "mnuEditor");
            resources.ApplyResources(this.mnuSepartor2, "mnuSepartor2");
            resources.ApplyResources(this.mnuDiscover, "mnuDiscover");
            this.mnuDiscover.MenuItems.Add(this.mnuDiscNewest);
            this.mnuDiscover.MenuItems.Add(this.mnuDiscPopular);
            this.mnuDiscover.MenuItems.Add(this.mnuDiscSuggestions);
            this.mnuDiscover.MenuItems.Add(this.mnuDiscSearch);
            resources.ApplyResources(this.mnuDiscNewest, "mnuDiscNewest");
            this.mnuDiscNewest.Click += new System.EventHandler(this.mnuDiscNewest_Click);
            resources.ApplyResources(this.mnuDiscPopular, "mnuDiscPopular");
            this.mnuDiscPopular.Click += new System.EventHandler(this.mnuDiscPopular_Click);
            resources.ApplyResources(this.mnuDiscSuggestions, "mnuDiscSuggestions");
            this.mnuDiscSuggestions.Click += new System.EventHandler(this.mnuDiscSuggestions_Click);
            resources.ApplyResources(this.mnuDiscSearch, "mnuDiscSearch");
            this.mnuDiscSearch.Click += new System.EventHandler(this.mnuDiscSearch_Click);
            resources.ApplyResources(this.mnuPlaylist, "mnuPlaylist");
            this.mnuPlaylist.MenuItems.Add(this.mnuPlsAudio);
            this.mnuPlaylist.MenuItems.Add(this.mnuPlsVideo);
            resources.ApplyResources(this.mnuPlsAudio, "mnuPlsAudio");
            this.mnuPlsAudio.Click += new System.EventHandler(this.mnuPlsAudio_Click);
            resources.ApplyResources(this.mnuPlsVideo, "mnuPlsVideo");
            this.mnuPlsVideo.Click += new System.EventHandler(this.mnuPlsVideo_Click);
            resources.ApplyResources(this.mnuManagement, "mnuManagement");
            this.mnuManagement.MenuItems.Add(this.menuItem5);
            this.mnuManagement.MenuItems.Add(this.menuItem6);
            this.mnuManagement.MenuItems.Add(this.mnuUserProfile);
            this.mnuManagement.MenuItems.Add(this.mnuAbout);
            this.mnuManagement.MenuItems.Add(this.menuItem8);
            this.mnuManagement.MenuItems.Add(this.mnuGesture);
            this.mnuManagement.MenuItems.Add(this.menuItem2);
            this.mnuManagement.MenuItems.Add(this.mnuLanguage);
            this.mnuManagement.MenuItems.Add(this.mnuLogout);
            this.mnuManagement.MenuItems.Add(this.mnuClose);
            this.mnuManagement.Click += new System.EventHandler(this.mnuManagement_Click);
            resources.ApplyResources(this.menuItem5, "menuItem5");
            this.menuItem5.MenuItems.Add(this.mnuChannelRefresh);
            this.menuItem5.MenuItems.Add(this.mnuPodcastQueue);
            this.menuItem5.MenuItems.Add(this.mnuImageQueue);
            this.menuItem5.MenuItems.Add(this.menuItem3);
            resources.ApplyResources(this.mnuChannelRefresh, "mnuChannelRefresh");
            this.mnuChannelRefresh.Click += new System.EventHandler(this.mnuChannelRefresh_Click);
            resources.ApplyResources(this.mnuPodcastQueue, "mnuPodcastQueue");
            this.mnuPodcastQueue.Click += new System.EventHandler(this.mnuPodcastQueue_Click);
            resources.ApplyResources(this.mnuImageQueue, "mnuImageQueue");
            this.mnuImageQueue.Click += new System.EventHandler(this.mnuImageQueue_Click);
            resources.ApplyResources(this.menuItem3, "menuItem3");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            resources.ApplyResources(this.menuItem6, "menuItem6");
            this.menuItem6.MenuItems.Add(this.mnuDownloadSettings);
            this.menuItem6.MenuItems.Add(this.menuItem7);
            this.menuItem6.MenuItems.Add(this.mnuEnlargeTitleBar);
            this.menuItem6.MenuItems.Add(this.mnuStatusMonitor);
            this.menuItem6.MenuItems.Add(this.mnuMemory);
            this.menuItem6.MenuItems.Add(this.mnuConnection);
            this.menuItem6.MenuItems.Add(this.menuItem4);
            resources.ApplyResources(this.mnuDownloadSettings, "mnuDownloadSettings");
            this.mnuDownloadSettings.Click += new System.EventHandler(this.mnuDownloadSettings_Click);
            resources.ApplyResources(this.menuItem7, "menuItem7");
            this.menuItem7.MenuItems.Add(this.mnu1Thread);
            this.menuItem7.MenuItems.Add(this.mnu2Thread);
            this.menuItem7.MenuItems.Add(this.mnu3Thread);
            resources.ApplyResources(this.mnu1Thread, "mnu1Thread");
            this.mnu1Thread.Click += new System.EventHandler(this.mnu1Thread_Click);
            resources.ApplyResources(this.mnu2Thread, "mnu2Thread");
            this.mnu2Thread.Click += new System.EventHandler(this.mnu2Thread_Click);
            resources.ApplyResources(this.mnu3Thread, "mnu3Thread");
            this.mnu3Thread.Click += new System.EventHandler(this.mnu3Thread_Click);
            resources.ApplyResources(this.mnuEnlargeTitleBar, "mnuEnlargeTitleBar");
            this.mnuEnlargeTitleBar.Click += new System.EventHandler(this.mnuEnlargeTitleBar_Click);
            resources.ApplyResources(this.mnuStatusMonitor, "mnuStatusMonitor");
            this.mnuStatusMonitor.Click += new System.EventHandler(this.mnuStatusMonitor_Click);
            resources.ApplyResources(this.mnuMemory, "mnuMemory");
            this.mnuMemory.Click += new System.EventHandler(this.mnuMemory_Click);
            resources.ApplyResources(this.mnuConnection, "mnuConnection");
            this.mnuConnection.Click += new System.EventHandler(this.mnuConnection_Click);
            resources.ApplyResources(this.menuItem4, "menuItem4");
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click_1);
            resources.ApplyResources(this.mnuUserProfile, "mnuUserProfile");
            this.mnuUserProfile.Click += new System.EventHandler(this.mnuUserProfile_Click);
            resources.ApplyResources(this.mnuAbout, "mnuAbout");
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            resources.ApplyResources(this.menuItem8, "menuItem8");
            resources.ApplyResources(this.mnuGesture, "mnuGesture");
            resources.ApplyResources(this.menuItem2, "menuItem2");
            resources.ApplyResources(this.mnuLanguage, "mnuLanguage");
            this.mnuLanguage.Click += new System.EventHandler(this.mnuLanguage_Click);
            resources.ApplyResources(this.mnuLogout, "mnuLogout");
            this.mnuLogout.Click += new System.EventHandler(this.menuItem4_Click);
            resources.ApplyResources(this.mnuClose, "mnuClose");
            this.mnuClose.Click += new System.EventHandler(this.mnuClose_Click);
            resources.ApplyResources(this.menuItem10, "menuItem10");
            resources.ApplyResources(this.menuItem9, "menuItem9");
            this.menuItem9.Click += new System.EventHandler(this.menuItem9_Click);
            resources.ApplyResources(this, "$this");
            this.Menu = this.mainMenu1;
        }

        /// <summary>
        /// Re-reads item texts for the chosen culture. Items not listed here keep the text set in
        /// InitializeComponent, and entries added at run time are not touched.
        /// </summary>
        private void loadMui()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            menuItem1.Text = resources.GetString("menuItem1.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuSetting.Text = resources.GetString("mnuSetting.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuEditor.Text = resources.GetString("mnuEditor.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuDiscover.Text = resources.GetString("mnuDiscover.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuDiscNewest.Text = resources.GetString("mnuDiscNewest.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuDiscPopular.Text = resources.GetString("mnuDiscPopular.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuDiscSuggestions.Text = resources.GetString("mnuDiscSuggestions.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuDiscSearch.Text = resources.GetString("mnuDiscSearch.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuPlaylist.Text = resources.GetString("mnuPlaylist.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuPlsAudio.Text = resources.GetString("mnuPlsAudio.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuPlsVideo.Text = resources.GetString("mnuPlsVideo.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuManagement.Text = resources.GetString("mnuManagement.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem5.Text = resources.GetString("menuItem5.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuChannelRefresh.Text = resources.GetString("mnuChannelRefresh.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuPodcastQueue.Text = resources.GetString("mnuPodcastQueue.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuImageQueue.Text = resources.GetString("mnuImageQueue.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem3.Text = resources.GetString("menuItem3.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem6.Text = resources.GetString("menuItem6.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuDownloadSettings.Text = resources.GetString("mnuDownloadSettings.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem7.Text = resources.GetString("menuItem7.Text", LanguageManager.getInstance().GetLanguageMui());
            mnu1Thread.Text = resources.GetString("mnu1Thread.Text", LanguageManager.getInstance().GetLanguageMui());
            mnu2Thread.Text = resources.GetString("mnu2Thread.Text", LanguageManager.getInstance().GetLanguageMui());
            mnu3Thread.Text = resources.GetString("mnu3Thread.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuEnlargeTitleBar.Text = resources.GetString("mnuEnlargeTitleBar.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuStatusMonitor.Text = resources.GetString("mnuStatusMonitor.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuMemory.Text = resources.GetString("mnuMemory.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuConnection.Text = resources.GetString("mnuConnection.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem4.Text = resources.GetString("menuItem4.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuUserProfile.Text = resources.GetString("mnuUserProfile.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuAbout.Text = resources.GetString("mnuAbout.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuGesture.Text = resources.GetString("mnuGesture.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuLanguage.Text = resources.GetString("mnuLanguage.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuLogout.Text = resources.GetString("mnuLogout.Text", LanguageManager.getInstance().GetLanguageMui());
            mnuClose.Text = resources.GetString("mnuClose.Text", LanguageManager.getInstance().GetLanguageMui());
            menuItem9.Text = resources.GetString("menuItem9.Text", LanguageManager.getInstance().GetLanguageMui());
            this.Text = resources.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
            if (mainView != null)
                mainView.reloadMUI();
        }
        #endregion
        /// <summary>
        /// Runs after logout. The singletons reload for the new user before folders sync. Sync is
        /// repeated after forceSyncMyHub so folders take in what the hub sync changed. Cancel ends
        /// the process.
        /// </summary>
        private void Relogin()
        {
            GUILibrary.UserStartup user = new GUILibrary.UserStartup();
            user.setUserController(this.userController);
            if (user.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                channelController.Reload();
                PlaylistManager.Reload();
                ConfigManager.getInstance().Reload();
                DiskSpaceManager.Reload();

                folderController.Sync();
                folderController.Reload();
                channelController.forceSyncMyHub(false);

                folderController.Sync();

                this.ReSetView();
                if (userController.isTemporaryUser())
                    this.mnuUserProfile.Enabled = false;
                else
                    this.mnuUserProfile.Enabled = true;

                mainView.showMyHub();
            }
            else
                this.terminateSafely();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Runs on a timer thread. The timer is stopped first so no second callback starts while
        /// this one is handled. Invoke blocks until emulateKey has finished on the UI thread, and
        /// only then is a single 200 ms one-shot armed again. So emulated keys are at least 200 ms
        /// apart, counted from the end of the previous one.
        /// </summary>
        private void InvokeEmulateKey(object param)
        {
            this.keyEmulatorTimer.Change(-1, -1);
            base.Invoke(new System.EventHandler(this.emulateKey));

            this.keyEmulatorTimer.Change(200, -1);
        }
        /// <summary>
        /// Picks a pseudo-random direction from the tick count. Environment.TickCount is an int and
        /// turns negative after about 24.9 days of uptime. C# % keeps the sign, so the result then
        /// ranges from 0 to -3, and -1, -2 and -3 reach the default branch.
        /// </summary>
        public void emulateKey(object sender, EventArgs e)
        {
            switch (Environment.TickCount % 4)
            {
                case 0:
                    EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Up));
                    break;
                case 1:
                    EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Down));
                    break;
                case 2:
                    EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Left));
                    break;
                case 3:
                    EventHandler(null, new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right));
                    break;
                default:
                    Console.Write("Error");
                    break;
            }
        }

        /// <summary>
        /// First-use wizard as a state machine: 0 licence, 1 account, 2 settings, 3 suggestions, 4
        /// OPML import, 5 tutorial. OK moves one step forward and Cancel one step back. The loop is
        /// left only by finishing step 5. Cancelling the licence ends the process, because
        /// terminateSafely never returns.
        /// </summary>
        private void login(object sender, EventArgs e)
        {
            if (!userController.isLoggedIn())
            {
                bool exitOk = false;
                // These lists live across all steps, so choices made on the suggestion screen
                // survive moving back and forward. They are applied only after the wizard
                // finishes.
                ArrayList addChan = new ArrayList();
                ArrayList otherChan = new ArrayList();
                ArrayList removeChan = new ArrayList();
                int state = 0;

                while (!exitOk)
                {
                    switch (state)
                    {
                        case 0://eulaForm
                            GUILibrary.Eula eulaForm = new GUILibrary.Eula();
                            if (eulaForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                state++;
                            else
                            {
                                Cursor.Current = Cursors.WaitCursor;
                                this.terminateSafely();
                            }
                            eulaForm.Dispose();
                            break;
                        case 1://preAccount
                            GUILibrary.UserStartup tempUserForm = new GUILibrary.UserStartup(); 
                            tempUserForm.setUserController(this.userController);
                            
                            Cursor.Current = Cursors.Default;
                            // In an OEM build the account step shows no dialog and forceNoAccount
                            // decides. False goes back to the licence. An exception leaves state
                            // at 1, so after the message the same step is tried again.
                            if (ConfigManager.getInstance().getApplicationConfig().OEMBuild)
                            {
                                try
                                {                                    
                                    if (tempUserForm.forceNoAccount())
                                    {
                                        state++;
                                        // Controllers are recreated once an account exists so they
                                        // load data for that user, not the state present when the
                                        // form loaded.
                                        channelController = new ChannelController();
                                        folderController = new FolderController();
                                    }                                    
                                    else
                                        state--;
                                }
                                catch (Exception ex)
                                {
                                    if (ex.Message.Equals("WebException"))
                                        MessageBox.Show("An internet connection is required");
                                    else
                                        MessageBox.Show("Error :\r\n" + ex.Message);

                                }
                            }
                            else
                            {
                                tempUserForm.startViaFuw();
                                if (tempUserForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                {
                                    if (userController.isTemporaryUser())
                                        this.mnuUserProfile.Enabled = false;
                                    else
                                        this.mnuUserProfile.Enabled = true;
                                    state++;
                                    channelController = new ChannelController();
                                    folderController = new FolderController();
                                }
                                else
                                    state--;
                            }
                            tempUserForm.Dispose();
                            break;
                        case 2://settings
                            GUILibrary.FuwSettings gestureScreen = new GUILibrary.FuwSettings();
                            if (gestureScreen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                state++;
                                Cursor.Current = Cursors.WaitCursor;
                            }
                            else
                                if (ConfigManager.getInstance().getApplicationConfig().OEMBuild)
                                    state -= 2;
                                else
                                    state--;
                            gestureScreen.Dispose();
                            break;
                        case 3://suggestion
                            if (otherChan == null) otherChan = new ArrayList();
                            if (channelController == null) channelController = new ChannelController();
                            if (folderController == null) folderController = new FolderController();

                            // Refilled on every visit so it lists the current subscriptions.
                            // Clearing first keeps IDs from doubling when the step is re-entered.
                            otherChan.Clear();
                            otherChan.AddRange(channelController.getChannelIdList());

                            GUILibrary.FuwSuggestion nowForm = new GUILibrary.FuwSuggestion(addChan, otherChan, removeChan);
                            Cursor.Current = Cursors.Default;
                            if (nowForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                state++;
                            else
                                state--;
                            nowForm.Dispose();
                            break;
                        case 4://import
                            GUILibrary.FuwImportOpml importScreen = new GUILibrary.FuwImportOpml(folderController, channelController);
                            if (importScreen.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                                state++;
                            else
                            {
                                state--;
                                Cursor.Current = Cursors.WaitCursor;
                            }
                            importScreen.Dispose();
                            break;
                        case 5:
                            GUILibrary.FuwTutorial FuwForm2 = new GUILibrary.FuwTutorial();
                            if (FuwForm2.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                state++;

                                exitOk = true;
                                Cursor.Current = Cursors.WaitCursor;
                            }
                            else
                                state--;

                            FuwForm2.Dispose();

                            break;
                    }
                }

                if (exitOk)
                {
                    // Applies the suggestion choices. Entries are read through ToString and
                    // int.Parse, so each must format as a plain integer. A channel is subscribed
                    // only if not yet subscribed and removed only if subscribed. Removal deletes
                    // on the server first, then locally. A failure on one channel is swallowed and
                    // the rest continue.
                    if (addChan.Count > 0 || removeChan.Count > 0)
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        for (int loop = 0; loop < addChan.Count; loop++)
                        {
                            if (!channelController.isUserSubscribedToChannel(int.Parse(addChan[loop].ToString())))
                            {
                                try
                                {
                                    channelController.subscribeToChannel(int.Parse(addChan[loop].ToString()));
                                }
                                catch { }
                            }
                        }
                        for (int loop = 0; loop < removeChan.Count; loop++)
                            if (channelController.isUserSubscribedToChannel(int.Parse(removeChan[loop].ToString())))
                            {
                                try
                                {
                                    WebServiceManager.getInstance().deleteChannel(int.Parse(removeChan[loop].ToString()), UserManager.getInstance().UserID);
                                    channelController.DeleteChannel(int.Parse(removeChan[loop].ToString()));
                                }
                                catch { }
                            }
                        try
                        {
                            // One hub sync after all changes rather than one per channel. A
                            // failure is ignored so startup goes on.
                            channelController.forceSyncMyHub(false);
                        }
                        catch { }
                        Cursor.Current = Cursors.Default;
                    }
                }
            }

            Cursor.Current = Cursors.Default;

            // Still not logged in after the wizard, or the wizard was skipped: fall back to the
            // plain login dialog. Cancel ends the process.
            if (!userController.isLoggedIn())
            {
                GUILibrary.UserStartup user = new GUILibrary.UserStartup();
                user.setUserController(this.userController);

                Cursor.Current = Cursors.Default;
                if (user.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if (userController.isTemporaryUser())
                        this.mnuUserProfile.Enabled = false;
                    else
                        this.mnuUserProfile.Enabled = true;
                    // A fresh controller so channels load for the user who just logged in.
                    this.channelController = new ChannelController();
                }
                else //error
                    this.terminateSafely();
                user.Dispose();
                Cursor.Current = Cursors.WaitCursor;
            }

            // The cast to object forces a reference comparison, bypassing any overloaded == on
            // these types.
            if ((object)this.channelController == null)
                this.channelController = new ChannelController();

            if ((object)this.folderController == null)
                this.folderController = new FolderController();

            // Temporary users never get the profile editor. This also covers the path where the
            // user was already logged in and no dialog set the menu state.
            if (this.userController.isTemporaryUser())
                this.mnuUserProfile.Enabled = false;
        }

        /// <summary>
        /// The logout confirmation defaults to No. Downloads and folders are saved and the Saving
        /// dialog is shown before flushing and logging out. Relogin then reloads everything for the
        /// next user.
        /// </summary>
        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));

            if (MessageBox.Show(resources.GetString("LogoutConfirm", LanguageManager.getInstance().GetLanguageMui()), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                Cursor.Current = Cursors.WaitCursor;

                DownloadManager.DownloadManager.getInstance().save();
                if ((object)folderController != null) folderController.save();

                GUILibrary.Forms.Saving savingForm = new GUILibrary.Forms.Saving();
                savingForm.ShowDialog();

                DownloadManager.DownloadManager.getInstance().flush();
                folderController.flush();

                this.userController.LogoutUser();

                Cursor.Current = Cursors.Default;
                this.Relogin();
            }
        }

        private void menuItem1_Click_1(object sender, System.EventArgs e)
        {
            mainView.showMyHub();
        }

        private void mnuClose_Click(object sender, EventArgs e)
        {
            this.terminateSafely();
        }

        /// <summary>
        /// Order matters. The emulation timer is stopped and the downloader halted before saving,
        /// so nothing changes the queue while it is written. The process is killed at the end, so
        /// this method never returns and no code after a call to it runs.
        /// </summary>
        private void terminateSafely()
        {
            if (this.keyEmulatorTimer != null) this.keyEmulatorTimer.Change(-1, -1);
            GUILibrary.NavigationControl.CloseLog();

            Cursor.Current = Cursors.WaitCursor;

            DownloadManager.DownloadManager.getInstance().stopDownloader();

            DownloadManager.DownloadManager.getInstance().save();
            if ((object)folderController != null) folderController.save();
            wri.Close();

            Cursor.Current = Cursors.Default;
            GUILibrary.Forms.Saving savingForm = new GUILibrary.Forms.Saving();
            savingForm.ShowDialog();

            Process.GetCurrentProcess().Kill();
        }

        private void mnuManagement_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// An empty path means the playlist has no items. A path to a missing file means building
        /// it failed. Otherwise the shell opens the file.
        /// </summary>
        private void mnuPlsAudio_Click(object sender, System.EventArgs e)
        {
            string temp = PlaylistManager.getInstance().getAudioPlaylist();
            if (temp.Length == 0)
                System.Windows.Forms.MessageBox.Show("There's currently no item in this playlist", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            else
            {
                if (File.Exists(temp))
                    Process.Start(temp);
                else
                    System.Windows.Forms.MessageBox.Show("An error happened in the playlist generation...", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
        }

        private void mnuPlsVideo_Click(object sender, System.EventArgs e)
        {
            string temp = PlaylistManager.getInstance().getVideoPlaylist();
            if (temp.Length == 0)
                System.Windows.Forms.MessageBox.Show("There's currently no item in this playlist", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            else
            {
                if (File.Exists(temp))
                    Process.Start(temp);
                else
                    System.Windows.Forms.MessageBox.Show("An error happened in the playlist generation...", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }        }

        private void mnuDiscNewest_Click(object sender, System.EventArgs e)
        {
            mainView.ShowNewestChannels();
        }

        private void mnuDiscPopular_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowMostPopularsChannels();
        }

        private void mnuDiscSuggestions_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowSuggestedChannels();
        }

        private void mnuDiscFetch_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Not Available in the current build", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        private void mnuDiscSearch_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowChannelSearch();
        }

        private void mnuDownloadSettings_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowDownloadSettings();
        }

        private void mnuChannelRefresh_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowChannelRefreshQueue();
        }

        private void mnuPodcastQueue_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowPodcastQueue();
        }

        private void mnuMemory_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowMemoryManagement();
        }

        private void mnuConnection_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowConnectionEditor();
        }

        private void mnuUserProfile_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowProfileEditor();
        }

        private void mnuAbout_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowAbout();
        }

        private void mnuImageQueue_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowImageQueue();
        }

        private void menuItem4_Click_1(object sender, System.EventArgs e)
        {
            this.mainView.ShowTodayScreenManager();
        }

        private void checkStatusMonitor()
        {
            if (ConfigManager.getInstance().getApplicationConfig().showStatusMonitor)
                this.mnuStatusMonitor.Checked = true;
            else
                this.mnuStatusMonitor.Checked = false;
        }

        /// <summary>
        /// Only counts 1 to 3 have menu entries. Any other count leaves all three unchecked.
        /// </summary>
        private void checkDownloadThreadCount()
        {
            switch(DownloadManager.DownloadManager.getInstance().getThreadCount())
            {
                case 1:
                    mnu1Thread.Checked = true;
                    mnu2Thread.Checked = false;
                    mnu3Thread.Checked = false;
                    break;
                case 2:
                    mnu1Thread.Checked = false;
                    mnu2Thread.Checked = true;
                    mnu3Thread.Checked = false;
                    break;
                case 3:
                    mnu1Thread.Checked = false;
                    mnu2Thread.Checked = false;
                    mnu3Thread.Checked = true;
                    break;
                default:
                    mnu1Thread.Checked = false;
                    mnu2Thread.Checked = false;
                    mnu3Thread.Checked = false;
                    break;
            }
        }

        private void checkEnlargeTitleBar()
        {
            if(ConfigManager.getInstance().getApplicationConfig().EnlargeTitleBar)
                mnuEnlargeTitleBar.Checked = true;
            else
                mnuEnlargeTitleBar.Checked = false;
        }

        private void mnuStatusMonitor_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            ConfigManager.getInstance().getApplicationConfig().showStatusMonitor = !ConfigManager.getInstance().getApplicationConfig().showStatusMonitor;
            this.checkStatusMonitor();
            ConfigManager.getInstance().saveConfig();
            // Setting the same size again makes the view lay out with or without the status
            // monitor.
            mainView.setSize(mainView.Width, mainView.Height);
            Cursor.Current = Cursors.Default;
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            GUILibrary.Forms.MyPaidSubscription sub = new GUILibrary.Forms.MyPaidSubscription();
            sub.ShowDialog();
        }

        /// <summary>
        /// The check mark is the source of truth and is saved at once. The view is not laid out
        /// again here.
        /// </summary>
        private void mnuEnlargeTitleBar_Click(object sender, EventArgs e)
        {
            mnuEnlargeTitleBar.Checked = !mnuEnlargeTitleBar.Checked;
            ConfigManager.getInstance().getApplicationConfig().EnlargeTitleBar = this.mnuEnlargeTitleBar.Checked;
            ConfigManager.getInstance().saveConfig();
        }

        /// <summary>
        /// Check marks are refreshed from DownloadManager, so they show the count it actually
        /// holds.
        /// </summary>
        private void mnu1Thread_Click(object sender, EventArgs e)
        {
            DownloadManager.DownloadManager.getInstance().setThreadCount(1);
            this.checkDownloadThreadCount();
        }

        private void mnu2Thread_Click(object sender, EventArgs e)
        {
            DownloadManager.DownloadManager.getInstance().setThreadCount(2);
            this.checkDownloadThreadCount();
        }

        private void mnu3Thread_Click(object sender, EventArgs e)
        {
            DownloadManager.DownloadManager.getInstance().setThreadCount(3);
            this.checkDownloadThreadCount();
        }

        /// <summary>
        /// Shows the tutorial in help mode. The dialog result has no effect.
        /// </summary>
        private void menuItem9_Click(object sender, EventArgs e)
        {
            GUILibrary.FuwTutorial help = new GUILibrary.FuwTutorial();
            help.setAsHelp();
            if(help.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {

            }
            help.Dispose();
        }

        private void mnuLanguage_Click(object sender, EventArgs e)
        {

        }
    }
}
