/*
 * Shows a form with an empty menu and a resource title. InitializeComponent sets the title from
 * the default resources, and loadMui then replaces it with the string for the language that
 * LanguageManager reports.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Utils;
using Evvaro;
using OpenNETCF.Windows.Forms;


using Microsoft.WindowsCE.Forms;

namespace GUILibrary.Forms
{
    public class ImportOPML : System.Windows.Forms.Form
    {

        private MainMenu mainMenu1;


        public ImportOPML()
        {
            InitializeComponent();
            this.loadMui();

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportOPML));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            // 
            // ImportOPML
            // 
            this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
            this.ControlBox = false;
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Menu = this.mainMenu1;
            this.Text = resources.GetString("$this.Text");

        }

        #endregion


        #region Load MUI

        private void loadMui()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportOPML));
            // Overrides the title set in InitializeComponent, so this call must come after it.
            this.Text = resources.GetString("$this.Text", LanguageManager.getInstance().GetLanguageMui());
        }
        #endregion
    }
}
