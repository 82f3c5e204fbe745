// Stand-in for OpenNETCF.Windows.Forms.FolderBrowserDialog (OpenNETCF Smart Device Framework) as
// the program uses it: to pick the OPML file to import. Its SelectedPath is opened as a file, so
// here it is the desktop's open-file dialog and SelectedPath is the chosen file.
using System;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class FolderBrowserDialog
	{
		private string selectedPath = "";

		public FolderBrowserDialog()
		{
		}

		/// <summary>
		/// The file chosen by the last ShowDialog that answered OK.
		/// </summary>
		public string SelectedPath
		{
			get { return selectedPath; }
		}

		public DialogResult ShowDialog()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.CheckFileExists = true;
			DialogResult result = dialog.ShowDialog();
			if (result == DialogResult.OK)
				selectedPath = dialog.FileName;
			dialog.Dispose();
			return result;
		}
	}
}
