/*
 * Lets the user pick the key that switches to full-screen mode. Each key press is shown in a label
 * and remembered. Ok writes the remembered code to the application configuration and saves it,
 * while Cancel closes without saving.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Evvaro;


namespace GUILibrary.Forms
{
    public class KeyAssigment : System.Windows.Forms.Form
    {
        private MenuItem menuItem1;
        private MenuItem menuItem2;

        private Label label1;
        private Label label2;


        #region Attributs
        // contains the current key code of the key pressed
        private int currentCode = -1;
        #endregion

        #region Windows Generated Attributes
        private MainMenu mainMenu1;
        #endregion


        public KeyAssigment()
        {
            InitializeComponent();
            this.ControlBox = false;
            this.KeyDown += new KeyEventHandler(this.KeyAssigment_KeyDown);
            Utils.DpiHelper.AdjustAllControls(this);
        }

        /// <summary>
        /// Called when the user press a key in the editor.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyAssigment_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and the four arrow keys are refused. Pressing one of them clears the label and
            // resets the code to -1, so pressing Enter after another key undoes that choice.
            ArrayList exception = new ArrayList();
            exception.Add(13);  // key enter
            exception.Add(37);  // Arrow Left Key
            exception.Add(38);  // Arrow Up Key
            exception.Add(39);  // Arrow Right Key
            exception.Add(40);  // Arrow Down Key



            if (!exception.Contains(e.KeyValue))
            {
                // The label shows KeyData, whose text includes any modifier flags, while only
                // KeyValue, the plain key code, is stored.
                this.label2.Text = e.KeyData.ToString();
                currentCode = e.KeyValue;
            }
            else
            {
                this.label2.Text = "";
                currentCode = -1;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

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
            this.label2 = new System.Windows.Forms.Label();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Cancel";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Text = "Ok";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Calibri", 7F, System.Drawing.FontStyle.Regular);
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Size = new System.Drawing.Size(169, 75);
            this.label1.Text = "Press the key you would like to use to switch to full screen mode :";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Calibri", 11F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(4, 79);
            this.label2.Size = new System.Drawing.Size(169, 26);
            // 
            // KeyAssigment
            // 
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Menu = this.mainMenu1;
            this.Text = "Evvaro";

        }
        #endregion

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // currentCode stays -1 if no accepted key was pressed, and that -1 is then stored as
            // FullScreenKey; the wait cursor covers the save.
            ConfigManager.getInstance().getApplicationConfig().FullScreenKey = this.currentCode;
            ConfigManager.getInstance().saveConfig();


            Cursor.Current = Cursors.Default;
            this.Close();
        }

    }
}
