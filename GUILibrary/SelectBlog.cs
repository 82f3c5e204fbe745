/*
 * A Windows Mobile dialog that lets the user pick a saved blog, type a comment and pass a post to
 * OutboxManager.addBlogPost. The constructor builds the controls, applies the strings for the
 * current language, fills the list from OutboxManager's blog names and fits the list to the form.
 * SelectBlog_Paint keeps that fit when the width changes. setItem supplies the title and content
 * that Select later combines with the comment. Add Blog opens a nested dialog and reloads the
 * list, Select posts and closes with OK, and Cancel closes with Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Evvaro;
using Microsoft.WindowsMobile.Forms;

namespace GUILibrary
{
	public class SelectBlog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem mnuSelect;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem mnuAddBlog;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnuCancel;
		private OpenNETCF.Windows.Forms.ListBoxEx listBoxEx1;
		private System.Windows.Forms.Label lblText;
		private System.Windows.Forms.Label label1;
		private OpenNETCF.Windows.Forms.TextBoxEx txtComments;
		private System.Windows.Forms.MainMenu mainMenu1;

		/// <summary>
		/// These start empty, are set only by setItem and are read only by mnuSelect_Click.
		/// </summary>
		private string title = "";
		private string content = "";
		/// <summary>
		/// Call this before Select is chosen, or the title and content posted are empty.
		/// </summary>
		public void setItem(string tit, string cont)
		{
			this.title = tit;
			this.content = cont;
		}
		
		public SelectBlog()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectBlog));
			InitializeComponent();
			// loadMui must follow InitializeComponent, since it rewrites texts on controls created
			// there using the language LanguageManager reports.
			loadMui();
        
            // Carga la lista.
			this.refreshList();

			// The prompt is chosen only once, here: add a blog when none is saved, otherwise pick
			// one.
			if (listBoxEx1.Items.Count == 0)
				this.lblText.Text = resources.GetString("AddBlog", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			else
				this.lblText.Text = resources.GetString("SelectBlog", Evvaro.LanguageManager.getInstance().GetLanguageMui());


			// Modifica el tamaño seleccionado al terminal.
			Utils.DpiHelper.AdjustAllControls(this);
			this.Paint += new PaintEventHandler(SelectBlog_Paint);

			// Runs after DpiHelper has scaled the controls, so the scaled Top is kept while the
			// left edge, width and height get the same 4 px margins that SelectBlog_Paint checks.
			this.listBoxEx1.Location = new Point(4,listBoxEx1.Top);
			this.listBoxEx1.Size = new Size(this.Width - 8 , this.Height - this.listBoxEx1.Top);
			
			// Either request moves focus to the comment box.
			listBoxEx1.requestNextUp += new EventHandler(listBoxEx1_requestNextUp);
			listBoxEx1.requestNextDown += new EventHandler(listBoxEx1_requestNextDown);
			// Focus is set on Load because the form is not yet shown while the constructor runs.
			this.Load += new EventHandler(SelectBlog_Load);
		}

		private void listBoxEx1_requestNextUp(object sender, EventArgs e)
		{
			this.txtComments.Focus();
		}
		
		private void listBoxEx1_requestNextDown(object sender, EventArgs e)
		{
			this.txtComments.Focus();
		}

		private void SelectBlog_Load(object sender, EventArgs e)
		{
			this.txtComments.Focus();
		}

		private void SelectBlog_Paint(object sender, PaintEventArgs e)
		{
			// Resizes only when the width has changed. The list keeps 4 px from each side and
			// reaches the form's bottom edge, so a 240 px form gives a 232 px list.
			if (this.listBoxEx1.Width != this.Width - 8 )
				this.listBoxEx1.Size = new Size(this.Width - 8 ,this.Height -  this.listBoxEx1.Top);
		}

		/// <summary>
		/// Rebuilds the list in the order getBlogList returns the names; BeginUpdate here is paired
		/// with EndUpdate after the refill and preselection.
		/// </summary>
		private void refreshList()
		{
			this.listBoxEx1.BeginUpdate();

			// Crea la lista.
			this.listBoxEx1.Items.Clear();
			string[] items = OutboxManager.getInstance().getBlogList();
			for (int x = 0; x < items.Length; x++)
			{
				this.listBoxEx1.Items.Add(items[x]);
			}
			
			// Preselects the first blog. An empty list leaves SelectedIndex at -1, which
			// mnuSelect_Click reports as an error.
			if (this.listBoxEx1.Items.Count > 0)
			{
				this.listBoxEx1.SelectedIndex = 0;
			}
			
			this.listBoxEx1.EndUpdate();
		}
	
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectBlog));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuSelect = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mnuAddBlog = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.mnuCancel = new System.Windows.Forms.MenuItem();
			this.listBoxEx1 = new OpenNETCF.Windows.Forms.ListBoxEx();
			this.lblText = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtComments = new OpenNETCF.Windows.Forms.TextBoxEx();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuSelect);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// mnuSelect
			// 
			this.mnuSelect.Enabled = ((bool)(resources.GetObject("mnuSelect.Enabled")));
			this.mnuSelect.Text = resources.GetString("mnuSelect.Text");
			this.mnuSelect.Click += new System.EventHandler(this.mnuSelect_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.MenuItems.Add(this.mnuAddBlog);
			this.menuItem2.MenuItems.Add(this.menuItem4);
			this.menuItem2.MenuItems.Add(this.mnuCancel);
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			// 
			// mnuAddBlog
			// 
			this.mnuAddBlog.Enabled = ((bool)(resources.GetObject("mnuAddBlog.Enabled")));
			this.mnuAddBlog.Text = resources.GetString("mnuAddBlog.Text");
			this.mnuAddBlog.Click += new System.EventHandler(this.mnuAddBlog_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
			this.menuItem4.Text = resources.GetString("menuItem4.Text");
			// 
			// mnuCancel
			// 
			this.mnuCancel.Enabled = ((bool)(resources.GetObject("mnuCancel.Enabled")));
			this.mnuCancel.Text = resources.GetString("mnuCancel.Text");
			this.mnuCancel.Click += new System.EventHandler(this.mnuCancel_Click);
			// 
			// listBoxEx1
			// 
			this.listBoxEx1.BackgroundImage = null;
			this.listBoxEx1.Font = ((System.Drawing.Font)(resources.GetObject("listBoxEx1.Font")));
			this.listBoxEx1.ForeColor = System.Drawing.Color.Navy;
			this.listBoxEx1.Location = ((System.Drawing.Point)(resources.GetObject("listBoxEx1.Location")));
			this.listBoxEx1.Size = ((System.Drawing.Size)(resources.GetObject("listBoxEx1.Size")));
			this.listBoxEx1.Text = resources.GetString("listBoxEx1.Text");
			this.listBoxEx1.Visible = ((bool)(resources.GetObject("listBoxEx1.Visible")));
			// 
			// lblText
			// 
			this.lblText.Font = ((System.Drawing.Font)(resources.GetObject("lblText.Font")));
			this.lblText.ForeColor = System.Drawing.Color.Navy;
			this.lblText.Location = ((System.Drawing.Point)(resources.GetObject("lblText.Location")));
			this.lblText.Size = ((System.Drawing.Size)(resources.GetObject("lblText.Size")));
			this.lblText.Text = resources.GetString("lblText.Text");
			this.lblText.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblText.TextAlign")));
			this.lblText.Visible = ((bool)(resources.GetObject("lblText.Visible")));
			// 
			// label1
			// 
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.ForeColor = System.Drawing.Color.Navy;
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// txtComments
			// 
			this.txtComments.BackColor = System.Drawing.Color.WhiteSmoke;
			this.txtComments.Font = ((System.Drawing.Font)(resources.GetObject("txtComments.Font")));
			this.txtComments.ForeColor = System.Drawing.Color.Navy;
			this.txtComments.Location = ((System.Drawing.Point)(resources.GetObject("txtComments.Location")));
			this.txtComments.MaxLength = ((int)(resources.GetObject("txtComments.MaxLength")));
			this.txtComments.Multiline = ((bool)(resources.GetObject("txtComments.Multiline")));
			this.txtComments.Name = "txtComments";
			this.txtComments.PasswordChar = ((char)(resources.GetObject("txtComments.PasswordChar")));
			this.txtComments.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("txtComments.ScrollBars")));
			this.txtComments.Size = ((System.Drawing.Size)(resources.GetObject("txtComments.Size")));
			this.txtComments.Tag = null;
			this.txtComments.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("txtComments.TextAlign")));
			this.txtComments.Visible = ((bool)(resources.GetObject("txtComments.Visible")));
			this.txtComments.WordWrap = ((bool)(resources.GetObject("txtComments.WordWrap")));
			// 
			// SelectBlog
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.listBoxEx1);
			this.Controls.Add(this.lblText);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtComments);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");
		}
		#endregion

		/// <summary>
		/// Replaces the designer texts with strings for the current language. menuItem4 and
		/// txtComments are not touched and keep their designer values, and the lblText set here is
		/// overwritten by the constructor's prompt.
		/// </summary>
		private void loadMui()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectBlog));
			this.mnuSelect.Text = resources.GetString("mnuSelect.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.menuItem2.Text = resources.GetString("menuItem2.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.mnuAddBlog.Text = resources.GetString("mnuAddBlog.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.mnuCancel.Text = resources.GetString("mnuCancel.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.listBoxEx1.Text = resources.GetString("listBoxEx1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.lblText.Text = resources.GetString("lblText.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.label1.Text = resources.GetString("label1.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
			this.Text = resources.GetString("$this.Text", Evvaro.LanguageManager.getInstance().GetLanguageMui());
		}
	
		private void mnuCancel_Click(object sender, System.EventArgs e)
		{
			// DialogResult is set before Close so the caller of ShowDialog can tell a cancel from
			// a post.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void mnuAddBlog_Click(object sender, System.EventArgs e)
		{
			AddBlog dlg = new AddBlog();
			// Reloads only after OK, which also resets the selection to the first blog.
			if (dlg.ShowDialog() == DialogResult.OK)
				refreshList();
			// Disposed on either result, because a form shown with ShowDialog is not disposed when
			// it closes.
			dlg.Dispose();
		}

		/// <summary>
		/// Works only with a selection. The selected item's text is the blog name, and that same
		/// string is passed to the username, password and post calls.
		/// </summary>
		private void mnuSelect_Click(object sender, System.EventArgs e)
		{
   		    System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectBlog));
			if (this.listBoxEx1.SelectedIndex > -1)
			{
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					string blogName = listBoxEx1.Items[listBoxEx1.SelectedIndex].Text;
					string username = Evvaro.OutboxManager.getInstance().getBlogUsername(blogName);
					string password = Evvaro.OutboxManager.getInstance().getBlogPassword(blogName);
                    // The post body is the item content, a separator, then the comment. Content
                    // "Hi" and comment "Nice" give "Hi<br><hr><br>Nice".
                    Evvaro.OutboxManager.getInstance().addBlogPost(blogName, username, password, title, content + "<br><hr><br>" + this.txtComments.Text);
				}
				catch (Exception ev)
				{
					// The message is the localized ErrorPost text followed directly by the
					// exception's string form.
					MessageBox.Show(resources.GetString("ErrorPost", Evvaro.LanguageManager.getInstance().GetLanguageMui()) + ev);
				}
				// This is reached after a failure too. The cursor is always reset, and the dialog
				// closes with OK whether or not the post succeeded.
				Cursor.Current = Cursors.Default;
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				// With no selection only the message appears, and the dialog stays open for
				// another choice.
				MessageBox.Show(resources.GetString("ErrorSelect", Evvaro.LanguageManager.getInstance().GetLanguageMui()));
			}
		}
	}
}
