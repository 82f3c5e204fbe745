// Stand-in for OpenNETCF.Windows.Forms.SaveFileDialog (OpenNETCF Smart Device Framework) as the
// program uses it: its SelectedPath is the folder the OPML export is written into (the file name
// is asked for afterwards). Here it is the desktop's folder dialog.
using System;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class SaveFileDialog
	{
		private string selectedPath = "";

		public SaveFileDialog()
		{
		}

		/// <summary>
		/// The folder chosen by the last ShowDialog that answered OK.
		/// </summary>
		public string SelectedPath
		{
			get { return selectedPath; }
		}

		public DialogResult ShowDialog()
		{
			System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
			DialogResult result = dialog.ShowDialog();
			if (result == DialogResult.OK)
				selectedPath = dialog.SelectedPath;
			dialog.Dispose();
			return result;
		}
	}
}
