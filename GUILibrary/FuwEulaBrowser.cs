/*
 * Shows a local license page in an embedded browser. The constructor builds the menu first, then
 * adds the browser and points it at a file URL built from the executing assembly's directory.
 * Paint keeps the browser the size of the client area, and the single menu item closes the form.
 */
using System;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace GUILibrary
{
    /// <summary>
    /// Shows static/Eula.htm from the folder beside the executing assembly, in a browser that fills
    /// the client area.
    /// </summary>
    public class FuwEulaBrowser : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MainMenu mainMenu1;
        private OpenNETCF.Windows.Forms.WebBrowser wb;

        public FuwEulaBrowser()
        {
            InitializeComponent();
            wb = new OpenNETCF.Windows.Forms.WebBrowser();            
            // Sized once here; later changes are picked up on Paint.
            wb.Size = this.ClientSize;
            wb.Location = new Point(0, 0);
            this.Controls.Add(wb);
            this.Paint += new PaintEventHandler(FuwEulaBrowser_Paint);
            String pathAssembly = Assembly.GetExecutingAssembly().Location;
            // The directory comes from the assembly location, and the page path is joined with
            // forward slashes.
            wb.Navigate("file://" + System.IO.Path.GetDirectoryName(pathAssembly) + "/static/Eula.htm");            
            wb.Show();
        }
        #region resize
        void FuwEulaBrowser_Paint(object sender, PaintEventArgs e)
        {
            // Returns early when the size already matches, so repeated paints do no work.
            if (wb.Width == this.ClientSize.Width && wb.Height == this.ClientSize.Height)
                return;            
            wb.Size = new Size(this.ClientSize.Width, this.ClientSize.Height);
        }    
        #endregion
        #region Construction
        /// <summary>
        /// Sets the client size (240×266) that the constructor copies to the browser.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.Text = "Evvaro EULA";
            this.menuItem1.Text = "Done";
            this.menuItem1.Click += new EventHandler(menuItem1_Click);
            this.BackColor = Color.White;
            this.ClientSize = new System.Drawing.Size(240, 266);
            this.ControlBox = false;
            this.ForeColor = Color.Black;
            this.Menu = mainMenu1;
        }
        #endregion
        /// <summary>
        /// Closes the form; no choice is recorded.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
