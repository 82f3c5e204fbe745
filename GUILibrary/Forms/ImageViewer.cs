/*
 * Shows a list of images one at a time and slides between them with a short animation. The Left
 * and Right keys start goRight or goLeft on a new thread, guarded by isAnimated. Each frame moves
 * imageRectangle, redraws the offscreen bitmap bitBg through updateBitBG, and invalidates the
 * strip that changed. OnPaint only copies bitBg to the screen, and both sides take bitBgLock, so a
 * frame is never copied while it is being drawn. Enter or the menu toggles full-screen mode, and
 * another menu item sets the shown image's file as the background.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace GUILibrary.Forms
{
    public partial class ImageViewer : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private MenuItem menuItem3;
        private MenuItem menuItem4;

        private Evvaro.Channel chn;

        private bool fullScreenMode;

        Brush background;
        Brush textBrush;
        Brush blackBrush;

        Font fnt;
        private MainMenu mainMenu1;

        ArrayList imageList;
        int currentIndex = 0;
        int zoom = 0;


        //Animation Variables
        int imageAnimationPixelsStep = 30;
        /// <summary>
        /// Pause in milliseconds between animation frames.
        /// </summary>
        int animationSleepTime = 30;

        int initialTitleBarHeight = 0;
        /// <summary>
        /// Height of the title strip painted at the top of bitBg: zero in full-screen mode,
        /// otherwise 20 pixels scaled by the DPI ratio.
        /// </summary>
        int titleBarHeight;


        // Screen Witdh and Height
        int ScreenWidth;
        int ScreenHeight;

        /// <summary>
        /// Set on the UI thread before a slide thread starts, so further arrow presses are ignored
        /// until that thread clears the flag at its end.
        /// </summary>
        bool isAnimated = false;

        /// <summary>
        /// Chooses the direction from the current window state rather than from fullScreenMode,
        /// then calls initData once the new state and title height are set.
        /// </summary>
        private void switchFullScreen()
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                this.Menu = null;
                this.WindowState = FormWindowState.Maximized;
                titleBarHeight = 0;
                fullScreenMode = true;
            }
            else
            {
                this.Menu = mainMenu1;
                this.WindowState = FormWindowState.Normal;
                titleBarHeight = (int)(20 * Utils.DpiHelper.getRatio());
                fullScreenMode = false;
            }
            this.initData();
        }



        private void ImageViewer_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Left shows the previous image, so it runs goRight, which pushes the current
                // image off to the right; Right does the reverse.
                case Keys.Left:
                    if(!isAnimated)
                    {
                        isAnimated = true;
                        Thread r = new Thread(new ThreadStart(goRight));
                        r.Start();
                    }
                    break;
                case Keys.Right:
                    if (!isAnimated)
                    {
                        isAnimated = true;
                        Thread r = new Thread(new ThreadStart(goLeft));
                        r.Start();
                    }
                    break;

                case Keys.Enter:
                    this.switchFullScreen();
                    this.Refresh();
                    break;

                case Keys.Up:
                    break;

            }
        }

        private void goRight()
        {
            isAnimated = true;
            // At the first image nothing moves, but isAnimated is still cleared at the end so
            // later key presses work.
            if (currentIndex != 0)
            {
                //translate the current image to right
                while (imageRectangle.Left < this.Width)
                {
                    imageRectangle.X += imageAnimationPixelsStep;
                    updateBitBG();
                    this.Invalidate(new Rectangle(imageRectangle.X - imageAnimationPixelsStep, imageRectangle.Y, imageRectangle.Width + imageAnimationPixelsStep, imageRectangle.Height));
                    Thread.Sleep(this.animationSleepTime);
                }

                // The index changes only after the old image has left the view, and initData is
                // called before the new image slides in.
                currentIndex -= 1;
                initData();

                try
                {
                    //translate another image to right
                    imageRectangle.X = -imageRectangle.Width;
                    // Worked example: a 240-pixel form and a 200-pixel image give a center of 20.
                    // Starting at -200, X runs -170, -140 … -20, 10, then 40, which is clamped to
                    // 20.
                    int center = (this.Width - imageRectangle.Width) / 2;

                    while (imageRectangle.X != center)
                    {
                        imageRectangle.X = imageRectangle.X + imageAnimationPixelsStep;
                        // The clamp makes X land exactly on center; without it the != test could
                        // step past center and the loop would never end.
                        if (imageRectangle.X > center)
                            imageRectangle.X = center;
                        updateBitBG();

                        this.Invalidate(new Rectangle(imageRectangle.X - imageAnimationPixelsStep, imageRectangle.Y, imageRectangle.Width + imageAnimationPixelsStep, imageRectangle.Height));
                        Thread.Sleep(animationSleepTime);
                    }


                }
                catch (Exception)
                {
                }


            }
            isAnimated = false;
        }
        private void goLeft()
        {
            isAnimated = true;

            // At the last image nothing moves; the flag is still cleared at the end.
            if (currentIndex != imageList.Count - 1)
            {
                //translate the current image to left
                while (imageRectangle.Right > 0)
                {
                    imageRectangle.X -= imageAnimationPixelsStep;
                    updateBitBG();
                    // The rectangle reaches one step past the image's right edge, so the strip the
                    // image just vacated is repainted.
                    this.Invalidate(new Rectangle(imageRectangle.X, imageRectangle.Y, imageRectangle.Width + imageAnimationPixelsStep, imageRectangle.Height));
                    Thread.Sleep(animationSleepTime);
                }
                currentIndex += 1;
                initData();

                try
                {
                    //translate another image to left

                    imageRectangle.X = this.Width;
                    int center = (this.Width - imageRectangle.Width) / 2;

                    while (imageRectangle.X != center)
                    {
                        imageRectangle.X = imageRectangle.X - imageAnimationPixelsStep;
                        if (imageRectangle.X < center)
                            imageRectangle.X = center;
                        updateBitBG();


                        this.Invalidate(new Rectangle(imageRectangle.X, imageRectangle.Y, imageRectangle.Width + imageAnimationPixelsStep, imageRectangle.Height));
                        Thread.Sleep(imageAnimationPixelsStep);

                    }

                }
                catch (Exception)
                {
                }
            }
            isAnimated = false;
        }

        Bitmap bitBg;
        private readonly object bitBgLock = new object();
        ImageAttributes attr;
        Rectangle imageRectangle;
        Image currentImage;
        String itemTitle;
        int titleXStart;


        private void updateBitBG()
        {
            try
            {
                // If the primary screen's size has changed, initData is called first, before the
                // lock is taken.
                if (ScreenWidth != Screen.PrimaryScreen.Bounds.Width ||
                    ScreenHeight != Screen.PrimaryScreen.Bounds.Height)
                    initData();
                // Builds the frame under the lock shared with OnPaint: a black fill, then the
                // title strip and its text, then the image scaled into imageRectangle using attr.
                lock (bitBgLock)
                {
                    Graphics g = Graphics.FromImage(bitBg);
                    g.Clear(Color.Black);


                    g.FillRectangle(background, 0, 0, this.Width, titleBarHeight);
                    // The text is skipped in full-screen mode, where the strip height is zero.
                    if (titleBarHeight != 0)
                        g.DrawString(itemTitle, fnt, textBrush, titleXStart, 2);


                    g.DrawImage(currentImage, imageRectangle,
                       0, 0, currentImage.Width, currentImage.Height,
                       GraphicsUnit.Pixel, attr);
                }
            }
            catch (Exception)
            {
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            lock (bitBgLock)
            {
                // Only copies the last finished frame; all drawing happens in updateBitBG.
                e.Graphics.DrawImage(bitBg, 0, 0);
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
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Close";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            //
            // menuItem2
            //
            this.menuItem2.Text = "Menu";
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            //
            //menuItem3
            this.menuItem3.Text = "Set as background";
            this.menuItem3.Click+=new EventHandler(menuItem3_Click);
            //
            //menuItem4
            this.menuItem4.Text = "View Fullscreen";
            this.menuItem4.Click += new EventHandler(menuItem4_Click);
            // 
            // ImageViewer
            // 
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.Menu = this.mainMenu1;
            this.Text = "ImageViewer";
        }
        #endregion

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            this.Close();

        }

        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            this.switchFullScreen();
        }

        private void menuItem3_Click(Object sender, System.EventArgs e)
        {

            Cursor.Current = Cursors.WaitCursor;
            // The shown image's entry is cast to DownloadManager.Image to get its file path, which
            // goes to Background.setImageAsBackground while the wait cursor shows.
            String imagePath = ((DownloadManager.Image)imageList[currentIndex]).getFilePath();
            Utils2003.Background.setImageAsBackground(imagePath);
            Cursor.Current = Cursors.Default;
        }

    }
}
