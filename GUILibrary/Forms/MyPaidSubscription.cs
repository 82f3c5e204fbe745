using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using OpenNETCF.Windows.Forms;


using Microsoft.WindowsCE.Forms;

namespace GUILibrary.Forms
{
    /// <summary>
    /// Lists the paid subscriptions the web service returns for the current user. Nothing is
    /// cached: each refresh calls the service again.
    /// </summary>
    public class MyPaidSubscription : System.Windows.Forms.Form
    {
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private Label label1;
        private ListBoxEx lstMySub;

		private MainMenu mainMenu1;

        /// <summary>
        /// Constructor
        /// </summary>
        public MyPaidSubscription()
        {
            InitializeComponent();
            // Because refresh runs in the constructor, opening the form waits on the network call.
            this.refresh();
            Utils.DpiHelper.AdjustAllControls(this);
            this.Paint += new PaintEventHandler(this.MyPaidSubscription_Paint);
        }

        /// <summary>
        /// Called when the framework is redrawing the form. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyPaidSubscription_Paint(object sender, PaintEventArgs e)
        {
            // We change the size of the list of channels to fit the size of thehe view.
            lstMySub.Size = new Size(this.ClientSize.Width - (int)(10 * Utils.DpiHelper.getRatio()), this.ClientSize.Height - (int)(8 * Utils.DpiHelper.getRatio()) - label1.Height);
        }

        /// <summary>
        /// Updates the list of paid susbcription. 
        /// Just do a web service call each time it.
        /// </summary>
        private void refresh()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // If the call throws, the list stays empty and the error message is shown. The
                // cursor is restored in both paths. The old list is let go before the items are
                // cleared, since a bound list's items can't be changed.
                this.lstMySub.DataSource = null;
                this.lstMySub.Items.Clear();
                String[] result = Evvaro.WebServiceManager.getInstance().getUserPaidSubscrition(Evvaro.UserManager.getInstance().UserID);
                this.lstMySub.DataSource = result;
                Cursor.Current = Cursors.Default;

            }
            catch (Exception e)
            {
                Cursor.Current = Cursors.Default;
                MessageBox.Show("Error :\r\n" + e.Message);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.lstMySub = new OpenNETCF.Windows.Forms.ListBoxEx();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Refresh";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Close";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(3, 4);
            this.label1.Size = new System.Drawing.Size(234, 20);
            this.label1.Text = "My paid subscription :";
            // 
            // lstMySub
            // 
            this.lstMySub.BackgroundImage = null;
            this.lstMySub.Location = new System.Drawing.Point(3, 27);
            this.lstMySub.Size = new System.Drawing.Size(234, 238);
            this.lstMySub.Text = "lstMySub";
            // 
            // MyPaidSubscription
            // 
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lstMySub);
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.Color.Navy;
            this.Menu = this.mainMenu1;
            this.Text = "Evvaro 2.0";
        }

        #endregion
        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.refresh();
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.Close();

        }
    }
}
