/*
 * Main window of the Evvaro client. On load it logs the user in, starts channel syncing and
 * refreshing, and gets the folder and playlist singletons. It adapts the menus to the platform,
 * builds the main view from the controllers, hooks that view to the hardware key handler and
 * localizes every menu text. Opening the settings menu rebuilds its editor and language submenus,
 * and picking a language re-runs loadMui. Relogin shows the startup dialog again and reloads the
 * managers, or calls terminateSafely if the dialog is not confirmed; most menu handlers just pass
 * the request to mainView.
 */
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
    public partial class Form1 : System.Windows.Forms.Form
    {
        private TextWriter wri;
        /// <summary>
        /// One-shot timer used by InvokeEmulateKey, which turns it off while emulateKey runs and
        /// then arms it again for a single tick.
        /// </summary>
        private System.Threading.Timer keyEmulatorTimer;

        /// <summary>
        /// The order of steps matters here. userController must exist before login, and both
        /// controllers must exist before MainView is built, because its constructor takes them.
        /// mainView must be set before loadMui so that loadMui can pass the language change on to
        /// the view. The wait cursor is set again between steps and only goes back to Default at
        /// the very end.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;

            this.userController = new UserController();
            this.login();

            Cursor.Current = Cursors.WaitCursor;

            // An existing ChannelController is kept; a new one is made only when the field is
            // still null.
            if(channelController == null)
                channelController = new ChannelController();
            Cursor.Current = Cursors.WaitCursor;
            // Syncing and channel refreshing are both started before any view exists.
            channelController.startSync();
            channelController.startRefreshingChannels();

            Cursor.Current = Cursors.WaitCursor;

            // The folder controller is the shared FolderController instance, fetched only if the
            // field is empty.
            if (folderController == null) folderController = FolderController.getInstance();
            Cursor.Current = Cursors.WaitCursor;

            this.checkEnlargeTitleBar();
            this.checkStatusMonitor();
            this.checkDownloadThreadCount();

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // The platform name is lower-cased before the compare, so "PocketPC" and
                // "pocketpc" both take the Today plugin branch. Every other platform takes the
                // Home plugin branch.
                if (OpenNETCF.EnvironmentEx.PlatformName.ToLower().Equals("pocketpc"))
                {
                    string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    string directory = System.IO.Path.GetDirectoryName(location);

                    // The plugin CAB is looked for in a Plugin folder next to the running
                    // assembly. If the file is not there, no install item is offered.
                    if (System.IO.File.Exists(System.IO.Path.Combine(directory, "Plugin/EvvaroTodayPlugin.CAB")))
                    {
                        // A missing registry key is read as "plugin not installed", so the install
                        // item is added under menuItem6. A key that exists is only opened to test
                        // for it and is closed at once.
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

                    // Outside Pocket PC, menuItem8 and the gesture item are taken out of the
                    // management menu before the Home plugin check runs.
                    mnuManagement.MenuItems.Remove(menuItem8);
                    mnuManagement.MenuItems.Remove(mnuGesture);

                    string location = System.Reflection.Assembly.GetExecutingAssembly().Location;
                    string directory = System.IO.Path.GetDirectoryName(location);

                    if (System.IO.File.Exists(System.IO.Path.Combine(directory, "Plugin/HomescreenCab.CAB")))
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
                // If the plugin check fails, the error is only written to the console and loading
                // goes on without an install item.
                Console.Write(ex.ToString());
            }

            Cursor.Current = Cursors.WaitCursor;

            // The return value is thrown away; the call only makes sure the playlist singleton is
            // created during startup.
            PlaylistManager.getInstance();

            Cursor.Current = Cursors.WaitCursor;
            channelController.synced += new ChannelController.ChannelsSynced(channelController_synced);

            // The Today plugin integration gets the same channel controller that the form uses.
            TodayPlugInIntegration.Manager.getInstance().setChannelController(channelController);

            Cursor.Current = Cursors.WaitCursor;

            this.mainView = new GUILibrary.MainView(folderController, channelController);

            // The key handler singleton is given mainView as its target control. It then gets this
            // form's handlers for the Today screen, key presses and GUI refresh, plus the
            // full-screen key from the application config.
            HardWareKeyHandler.HardWareKeyHandler.getInstance().setControl(mainView);
            HardWareKeyHandler.HardWareKeyHandler.getInstance().openTodayScreen +=new System.EventHandler(Form1_openTodayScreen);
            HardWareKeyHandler.HardWareKeyHandler.getInstance().RegisterEvent(new KeyEventHandler(this.Form1_keyPressed));
            HardWareKeyHandler.HardWareKeyHandler.getInstance().refreshGUI += new System.EventHandler(Form1_refreshGUI);
            HardWareKeyHandler.HardWareKeyHandler.getInstance().setFullScreenKey(ConfigManager.getInstance().getApplicationConfig().FullScreenKey);

            this.mainView.Location = new Point(0, 0);

            Cursor.Current = Cursors.WaitCursor;

            this.Controls.Add(this.mainView);
            // The view sits at the origin and is sized to the whole client area, so it covers the
            // form.
            this.mainView.setSize(this.ClientSize.Width, this.ClientSize.Height);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);

            Cursor.Current = Cursors.WaitCursor;
            this.ReSetView();

            // Mouse up and down handlers are attached only after ReSetView has run.
            HardWareKeyHandler.HardWareKeyHandler.getInstance().mouseUp += new HardWareKeyHandler.PointHandler(Form1_mouseUp);
            HardWareKeyHandler.HardWareKeyHandler.getInstance().mouseDown += new HardWareKeyHandler.PointHandler(Form1_mouseDown);
            UpdateManager.getInstance().startLooking();

            Cursor.Current = Cursors.WaitCursor;
            channelController.checkAllChannelPodcast();

            // At this point mainView exists, so loadMui also calls mainView.reloadMUI.
            loadMui();
            
            this.Focus();
            mainView.showMyHub();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Both submenus are cleared and rebuilt each time the settings menu opens, so they show
        /// the current view actions and language without items piling up. For example, with three
        /// languages available and the second one current, three items are added and only the
        /// second is checked.
        /// </summary>
        private void mnuSetting_Popup(object sender, System.EventArgs e)
        {
            mnuEditor.MenuItems.Clear();

            GUILibrary.ActionEntry[] itemList = mainView.getLeftMenuAction();
            for (int loop = 0; loop < itemList.Length; loop++)
                mnuEditor.MenuItems.Add(getMenuItem(itemList[loop]));

            mnuLanguage.MenuItems.Clear();
            String[] tab = LanguageManager.getAvailableLanguage();
            for(int loop=0;loop< tab.Length;loop++)
            {
                MenuItem item = new MenuItem();
                item.Text = tab[loop];
                if(LanguageManager.getInstance().isCurrentLanguage(tab[loop]))
                    item.Checked = true;
                else
                    item.Checked = false;
                // The click handler reads the item's Text as the language name, so each item's
                // text must stay exactly the string returned by getAvailableLanguage.
                item.Click += new System.EventHandler(this.menuItem_Click);
                mnuLanguage.MenuItems.Add(item);
            }
        }

        /// <summary>
        /// Only the language items are wired to this handler, so the sender is always a MenuItem.
        /// Its text is stored as the new language, and then all texts are reloaded.
        /// </summary>
        private void menuItem_Click(object sender, System.EventArgs e)
        {
            LanguageManager.getInstance().SetLanguageMui(((MenuItem)sender).Text);
            this.loadMui();
        }

        #region Code generated by the Windows Forms Designer

        /// <summary>
        /// Re-reads item texts for the chosen culture. Items not listed here keep the text set in
        /// Init, and entries added at run time are not touched.
        /// </summary>
        private void loadMui()
        {
            // Strings come from the resources tied to Form1. The culture for each lookup comes
            // from the LanguageManager's current setting.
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
            // The "$this.Text" key holds the form caption.
            this.Text = resources.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
            // Skipped while the main view has not been built yet.
            if (mainView != null)
                mainView.reloadMUI();
        }
        #endregion
        /// <summary>
        /// The same userController is handed to the startup dialog. On OK the channel, playlist,
        /// config and disk space data are reloaded for the user now logged in. Any other dialog
        /// result ends the app through terminateSafely. The dialog is disposed after either branch.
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

                // The folder controller syncs and reloads before the hub sync is forced, and it
                // syncs once more afterwards.
                folderController.Sync();
                folderController.Reload();
                channelController.forceSyncMyHub(false);

                folderController.Sync();

                this.ReSetView();
                // A temporary user gets no profile editor; any other user has it enabled again.
                if (userController.isTemporaryUser())
                    this.mnuUserProfile.Enabled = false;
                else
                    this.mnuUserProfile.Enabled = true;

                mainView.showMyHub();
            }
            else
                this.terminateSafely();
            user.Dispose();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// If this method is the timer callback, it runs on a timer thread. Control.Invoke blocks
        /// that thread until emulateKey has finished on the UI thread.
        /// </summary>
        private void InvokeEmulateKey(object param)
        {
            // Change(-1, -1) turns the timer off, so no new tick can start while this one is still
            // waiting on Invoke.
            this.keyEmulatorTimer.Change(-1, -1);
            base.Invoke(new System.EventHandler(this.emulateKey));

            // Due time 200 with period -1 arms a single tick. The next call comes about 200 ms
            // after this one ends, not on a fixed schedule.
            this.keyEmulatorTimer.Change(200, -1);
        }

        private void mnuManagement_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Fetching is not offered; it only shows a warning box with an OK button.
        /// </summary>
        private void mnuDiscFetch_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("Not Available in the current build", "Warning", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning, System.Windows.Forms.MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// This handler and the ones below only ask mainView to show the matching screen.
        /// </summary>
        private void mnuDownloadSettings_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowDownloadSettings();
        }

        private void mnuPodcastQueue_Click(object sender, System.EventArgs e)
        {
            this.mainView.ShowPodcastQueue();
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

        private void mnuLanguage_Click(object sender, EventArgs e)
        {

        }
    }
}
