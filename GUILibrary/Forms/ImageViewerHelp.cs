namespace GUILibrary.Forms
{
	/// <summary>
	/// Help screen shown before the image viewer, in the shape of ThatsHot with its own texts and
	/// setting. Continue opens the viewer, Cancel does not.
	/// </summary>
	public class ImageViewerHelp : ThatsHot
	{
		public ImageViewerHelp()
		{
			helpName = "ImageViewerHelp";
			this.Text = "ImageViewerHelp";
		}

		protected override void setDisplayHelp(bool display)
		{
			Evvaro.ConfigManager.getInstance().getApplicationConfig().DisplayImageViewerHelp = display;
		}
	}
}
