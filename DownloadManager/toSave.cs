/*
 * Holds one downloaded page ready for storage: the rewritten HTML, its target path and the Image
 * objects found in it. save writes the content wrapped in html and body tags as UTF-8, creating
 * the folder first. download queues every collected image with the DownloadManager singleton.
 */
using System;
using System.IO;
using System.Collections;

using Evvaro;

namespace DownloadManager
{
	public class toSave
	{
		ArrayList imageList=new ArrayList();

		public toSave()
		{

		}

		public string title="";
		public string content="";
		public string path="";

		public string md5="";
		public string medialink="";
		public string webLink="";

		public void addImage(Image toAdd)
		{
			imageList.Add(toAdd);
		}

		public Image[] getImageList()
		{
			return (Image[])imageList.ToArray(typeof(Image));
		}
		public void save()
		{
			string pathWithoutfilename;
			
			// /!\ We want the path to exclude the filename (necessary for the Directory.CreateDirectory)
			
			try
			{
				// Cuts at the last platform separator, so d:\x\item.html gives d:\x. A path with
				// no separator makes Substring throw, and the folder step is skipped.
				pathWithoutfilename=path.Substring(0,path.LastIndexOf(Path.DirectorySeparatorChar));
				if(Directory.Exists(pathWithoutfilename)==false)
				{
					// Wait until the memory card is back.
					while(!Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
					{
						// Polls once a second until the storage root returns, and prompts the user
						// on each round it is still missing.
						System.Threading.Thread.Sleep(1000);
						if(!Directory.Exists(ConfigManager.getInstance().getDownloadConfig().workingFolder.Replace("/evvaro data","")))
							System.Windows.Forms.MessageBox.Show("Your memory card was removed, please reinsert it and hit ok","Error",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information,System.Windows.Forms.MessageBoxDefaultButton.Button1);
					}

					Directory.CreateDirectory(pathWithoutfilename);
				}
			}
			catch(Exception)
			{
			}

			// Overwrites any existing file. Unlike the folder step, errors here reach the caller.
			TextWriter tw=new StreamWriter(path,false,System.Text.Encoding.GetEncoding("utf-8"));
			tw.Write("<html><body>"+content+"</body></html>");
			tw.Close();

		}
		public void download()
		{
			foreach(Image img in imageList)
			{
				DownloadManager.getInstance().AddImageToQueue(img,false);
			}
		}

	}
}
