using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace GUILibrary.Forms
{
    public partial class ImageViewer
    {
        /// <summary>
        /// Shows the downloaded images of a channel's items, starting at the first image of
        /// itemID. The list is built as in SetBackgroundForm(int,int): every item in the channel's
        /// order, each with its images.
        /// </summary>
        public ImageViewer(int channelID, int itemID)
        {
            InitializeComponent();
            this.KeyDown += new KeyEventHandler(ImageViewer_KeyDown);

            background = new SolidBrush(Color.FromArgb(24, 65, 153));
            textBrush = new SolidBrush(Color.White);
            blackBrush = new SolidBrush(Color.Black);
            fnt = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
            attr = new ImageAttributes();
            titleBarHeight = (int)(20 * Utils.DpiHelper.getRatio());
            fullScreenMode = false;

            chn = Evvaro.ChannelManager.getInstance().getChannel(channelID);
            imageList = new ArrayList();

            // targetIndex is the imageList position the item's first image will take. If itemID
            // is not in the list, it stays 0.
            int targetIndex = 0;
            int[] itemList = chn.getItemIDList();
            for (int i = 0; i < itemList.Length; i++)
            {
                if (itemList[i] == itemID)
                    targetIndex = imageList.Count;

                DownloadManager.Image[] imgs = chn.getItem(itemList[i]).getImages();
                for (int k = 0; k < imgs.Length; k++)
                    imageList.Add(imgs[k]);
            }
            // A target past the end, e.g. the chosen item is last and has no images, falls back to
            // the first picture.
            if (imageList.Count > targetIndex)
                currentIndex = targetIndex;

            initData();
        }

        /// <summary>
        /// Lays out the frame for the current screen and window size: the back buffer, the picture
        /// at currentIndex scaled to the space under the title bar with its aspect ratio kept and
        /// centred, and the title of its item. The frame is then drawn into the back buffer.
        /// </summary>
        private void initData()
        {
            ScreenWidth = Screen.PrimaryScreen.Bounds.Width;
            ScreenHeight = Screen.PrimaryScreen.Bounds.Height;

            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            if (width < 1) width = 1;
            if (height < 1) height = 1;
            bitBg = new Bitmap(width, height);

            int areaHeight = height - titleBarHeight;
            currentImage = null;
            itemTitle = "";
            if (imageList.Count > 0)
            {
                DownloadManager.Image img = (DownloadManager.Image)imageList[currentIndex];
                itemTitle = chn.getItemTitle(img.getItemId());
                try
                {
                    currentImage = new Bitmap(img.getFilePath());
                }
                catch
                {
                    currentImage = null;
                }
            }

            if (currentImage != null)
            {
                int extendedWidth = currentImage.Width;
                int extendedHeight = currentImage.Height;

                // Zoom out to the width, then to the height.
                if (extendedWidth > width)
                {
                    double multiple = (double)extendedWidth / (double)width;
                    extendedWidth = (int)(extendedWidth / multiple);
                    extendedHeight = (int)(extendedHeight / multiple);
                }
                if (extendedHeight > areaHeight)
                {
                    double multiple = (double)extendedHeight / (double)areaHeight;
                    extendedWidth = (int)(extendedWidth / multiple);
                    extendedHeight = (int)(extendedHeight / multiple);
                }
                // Zoom in on the side that reaches its edge first.
                if (extendedWidth < width && extendedHeight < areaHeight)
                {
                    double multiple;
                    if ((double)extendedWidth / (double)width > (double)extendedHeight / (double)areaHeight)
                        multiple = (double)extendedWidth / (double)width;
                    else
                        multiple = (double)extendedHeight / (double)areaHeight;
                    extendedWidth = (int)(extendedWidth / multiple);
                    extendedHeight = (int)(extendedHeight / multiple);
                }
                imageRectangle = new Rectangle((width - extendedWidth) / 2, titleBarHeight + (areaHeight - extendedHeight) / 2, extendedWidth, extendedHeight);
            }
            else
                imageRectangle = new Rectangle(width / 2, titleBarHeight + areaHeight / 2, 0, 0);

            // The title is centred, or starts at 0 when it is wider than the window.
            Graphics g = Graphics.FromImage(bitBg);
            titleXStart = (int)((width - g.MeasureString(itemTitle, fnt).Width) / 2);
            if (titleXStart < 0)
                titleXStart = 0;
            g.Dispose();

            updateBitBG();
        }
    }
}
