/*
 * Starts the program with a wait cursor and runs Form1 through the OpenNETCF ApplicationEx message
 * loop. A separate splash form fills its client area with a 0–100 progress bar, and callers
 * advance it through setProgress.
 */
namespace Evvaro
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
		
	public class Evvaro
	{
		public static void Main()
		{
			System.Windows.Forms.Cursor.Current=Cursors.WaitCursor;
			OpenNETCF.Windows.Forms.ApplicationEx.Run(
				new Form1() );
		}
	}
	
	public class Loading : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private  OpenNETCF.Windows.Forms.ProgressBarEx progress = new OpenNETCF.Windows.Forms.ProgressBarEx();

		public Loading()
		{
			try
			{
				InitializeComponent();
				this.Text="Evvaro 2.0";
				progress.Explanation = "Starting Evvaro ...";
				
				progress.ShowExplanation = true;
				progress.Location = new Point(0,0);
				// The bar is made 25 pixels times the DpiHelper ratio taller than the client area,
				// so a ratio of 2 adds 50 pixels. On a landscape screen whose platform name is
				// pocketpc, it is reset to exactly the client area.
				progress.Size = new Size(this.ClientSize.Width,this.ClientSize.Height + (int) (25 * Utils.DpiHelper.getRatio())) ;
				if (Screen.PrimaryScreen.Bounds.Height <= Screen.PrimaryScreen.Bounds.Width)
				{
					string s= OpenNETCF.EnvironmentEx.PlatformName ;
					if (String.Compare(s,"pocketpc",true)==0)
						progress.Size = new Size(this.ClientSize.Width,this.ClientSize.Height) ;
				}
				progress.Minimum = 0 ;
				progress.Maximum = 100 ;
				this.Controls.Add(progress);
				progress.ShowPercentValueText = true ;
				this.Paint +=new PaintEventHandler(this.Loading_Paint);

			}
			catch(Exception) 
			{
			}
		}

		public void setProgress(int pct)
		{
			try
			{
				// Values above 100 are skipped because Maximum is 100.
				if (pct<=100)
				{
					this.progress.Value = pct;
					// Handles queued messages so the bar repaints while the caller keeps the UI
					// thread busy.
					Application.DoEvents();
				}
			}
			catch{}
			
		}

		private void Loading_Paint(object sender,PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint (e);
			}
			catch{}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose( disposing );
		}
		#region Code généré par le Concepteur Windows Form
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.ControlBox = false;			
			this.Text = "Loading ...";
		}
		#endregion
	}
}
