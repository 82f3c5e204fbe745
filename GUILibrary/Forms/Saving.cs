/*
 * Shows a progress screen while the Evvaro.Serializer queue drains, then closes itself. The
 * constructor reads the queue length once as the progress bar maximum and starts a one-second UI
 * timer; each tick sets progress to maximum minus the current length, and when it reaches the
 * maximum the form stops timers, closes the debug logger and closes. Separately, when the download
 * config asks for it, a System.Threading.Timer calls SystemIdleTimerReset every three seconds for
 * as long as it runs, so the device does not go idle during the save. A menu item lets the user
 * kill the whole process after confirming.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace GUILibrary.Forms
{
    /// <summary>
    /// Summary description for Saving.
    /// </summary>
    public class Saving : System.Windows.Forms.Form
    {
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MainMenu mainMenu1;
        private OpenNETCF.Windows.Forms.ProgressBarEx progressBarEx1;
        private System.Windows.Forms.Timer tmr;
        /// <summary>
        /// Localized caption drawn by Saving_Paint instead of a label, filled from the
        /// "label1.Text" resource in loadMui.
        /// </summary>
        private string info = "";
        /// <summary>
        /// Second localized line ("label2.Text"), painted lower on the form.
        /// </summary>
        private string pleasewait = "";
        private Font drawer = new Font("Calibri",9,FontStyle.Regular);
        
        public Saving()
        {
		    //
		    // Required for Windows Form Designer support
		    //
		    InitializeComponent();
		    try
		    {
                // Must follow InitializeComponent, since loadMui writes into the menu items it
                // creates.
                loadMui();
			    base.ControlBox = false;
                // The starting queue length becomes the full scale: with 10 queued items, Maximum
                // is 10 and Value starts at 0.
                int lenght = Evvaro.Serializer.getInstance().getQueueLenght();
                try
                {
                    progressBarEx1.Maximum = lenght;
                    progressBarEx1.Value = progressBarEx1.Maximum - lenght;
                }catch(Exception)
                {
                }
                Utils.DpiHelper.AdjustAllControls(this);

                tmr = new System.Windows.Forms.Timer();
                tmr.Interval = 1000;
                tmr.Tick += new EventHandler(tmr_Tick);
                tmr.Enabled = true;

                disableHibernation();

                // In landscape the progress bar is recentred horizontally; portrait keeps the
                // resource position.
                if (Width > Height)
                    progressBarEx1.Location = new Point((Width - progressBarEx1.Width) / 2, progressBarEx1.Location.Y);
                
                Paint += new PaintEventHandler(Saving_Paint);
		    }
		    catch(Exception){}
	    }
        private void Saving_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                
                
                // The background image is stretched from its full source rectangle onto the whole
                // form.
                e.Graphics.DrawImage(Eula.getFuwBackground(), new Rectangle(0, 0, Width, Height),
                    new Rectangle(0, 0, Eula.getFuwBackground().Width, Eula.getFuwBackground().Height),
                    GraphicsUnit.Pixel);
                // Each string is centred horizontally by measuring it: a 100 px string on a 240 px
                // wide form starts at x = 70. The vertical offsets 2 and 29 are scaled by the DPI
                // ratio.
                e.Graphics.DrawString(info, drawer, new SolidBrush(Color.White), (Width- (int)e.Graphics.MeasureString(info, drawer).Width)/2, (int)(2 * Utils.DpiHelper.getRatio()));
                    e.Graphics.DrawString(pleasewait, drawer, new SolidBrush(Color.White), (Width - (int)e.Graphics.MeasureString(pleasewait, drawer).Width) / 2, (int)(29 * Utils.DpiHelper.getRatio()));
            }catch(Exception){}
        }
        private void tmr_Tick(object sender, EventArgs e)
        {
            try
            {
                // Progress is how many items have left the queue since the form opened: 10 at
                // start and 4 now gives Value 6 of 10. When the queue starts empty, Maximum and
                // Value are both 0, so the first tick closes the form.
                int lenght = Evvaro.Serializer.getInstance().getQueueLenght();
                progressBarEx1.Value = progressBarEx1.Maximum - lenght;
                if (progressBarEx1.Value == progressBarEx1.Maximum)
                {
                    // Completion path: stop polling, stop the idle-reset timer, close the logger,
                    // then close the form.
                    tmr.Enabled = false;
                    reEnableHibernation();
                    Utils2003.DebugLogger.getInstance().close();
                    this.Close();
                }
                else
                {
                    // Not finished yet, so the UI timer keeps polling once a second.
                    tmr.Interval = 1000;
                    tmr.Enabled = true;
                }
            }catch { }
        }

        /// <summary>
        /// Created only by disableHibernation; its presence is what hibernationBlocked reports.
        /// </summary>
        public System.Threading.Timer disableTimer;
        public TimerCallback disableTimerCB;
        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "SystemIdleTimerReset")]
        static extern void SystemIdleTimerReset();

        public bool hibernationBlocked
        {
            // True whenever the idle-reset timer was ever created, even after reEnableHibernation
            // has stopped it, because the field is never set back to null.
            get
            {
                bool returnValue = false;
                if (disableTimer != null)
                    returnValue = true;
                return returnValue;
            }
        }
        public void disableHibernation()
        {
            if (Evvaro.ConfigManager.getInstance().getDownloadConfig().blockHibernation)
            {
                disableTimerCB = new TimerCallback(timerTick);
                // First call after 1 ms, then every 3000 ms on a thread-pool thread.
                disableTimer = new System.Threading.Timer(disableTimerCB, null, 1, 3000);
            }
        }
        public void reEnableHibernation()
        {
            if (disableTimer != null)
                disableTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }
        private static void timerTick(object param)
        {
            try
            {
                // Resets the Windows CE system idle timer so the device does not suspend while the
                // timer runs.
                SystemIdleTimerReset();
            }
            catch { }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Saving));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.progressBarEx1 = new OpenNETCF.Windows.Forms.ProgressBarEx();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
            this.menuItem1.Text = resources.GetString("menuItem1.Text");
            // 
            // menuItem2
            // 
            this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.Text = resources.GetString("menuItem2.Text");
            // 
            // menuItem3
            // 
            this.menuItem3.Enabled = ((bool)(resources.GetObject("menuItem3.Enabled")));
            this.menuItem3.MenuItems.Add(this.menuItem4);
            this.menuItem3.Text = resources.GetString("menuItem3.Text");
            // 
            // menuItem4
            // 
            this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
            this.menuItem4.Text = resources.GetString("menuItem4.Text");
            this.menuItem4.Click += new System.EventHandler(menuItem4_Click);
            // 
            // progressBarEx1
            // 
            this.progressBarEx1.Font = ((System.Drawing.Font)(resources.GetObject("progressBarEx1.Font")));
            this.progressBarEx1.Location = ((System.Drawing.Point)(resources.GetObject("progressBarEx1.Location")));
            this.progressBarEx1.Size = ((System.Drawing.Size)(resources.GetObject("progressBarEx1.Size")));
            this.progressBarEx1.Text = resources.GetString("progressBarEx1.Text");
            this.progressBarEx1.Visible = ((bool)(resources.GetObject("progressBarEx1.Visible")));
            // 
            // Saving
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.Controls.Add(this.progressBarEx1);
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }
        #endregion
        private void loadMui()
        {
                // Rereads each text in the culture chosen by LanguageManager, replacing the
                // default-culture values set in InitializeComponent.
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Saving));
                this.menuItem1.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem1.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
             this.menuItem2.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem2.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem3.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem3.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.menuItem4.Text = ((System.Resources.ResourceManager)resources).GetString("menuItem4.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
         info = ((System.Resources.ResourceManager)resources).GetString("label1.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
            pleasewait = ((System.Resources.ResourceManager)resources).GetString("label2.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
            this.Text = ((System.Resources.ResourceManager)resources).GetString("$this.Text",Evvaro.LanguageManager.getInstance().GetLanguageMui());
        }
        /// <summary>
        /// Static handler: on Yes it closes the logger and kills the current process at once,
        /// without waiting for the queue to drain; No leaves the save screen running.
        /// </summary>
        private static void menuItem4_Click(object sender, EventArgs e)
        {
            try
            {
                System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Saving));
                if (MessageBox.Show(resources.GetString("ConfirmKill", Evvaro.LanguageManager.getInstance().GetLanguageMui()),
                    "Confirmation",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    Utils2003.DebugLogger.getInstance().close();
                    OpenNETCF.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            catch (Exception) { }
        }
    }
}
