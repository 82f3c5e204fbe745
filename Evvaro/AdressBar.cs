/*
 * Draws a horizontal breadcrumb bar and moves a keyboard selection across it. setBarEntries
 * replaces the entries and resets the selection to the first one. sendKey moves or fires the
 * selection and returns false when it doesn't consume a key, which lets a container move focus
 * elsewhere. The paint handler stretches a landscape or portrait background over the control. It
 * then lays out each entry left to right as its text followed by " >", drawing a highlight image
 * behind the selected entry only while the bar holds smart focus.
 */
using System.Drawing;
using System.Windows.Forms;


namespace Evvaro
{
    /// <summary>
    /// Pairs the label shown in the bar with the ID sent through folderSelected when that entry is
    /// chosen with Enter.
    /// </summary>
    public class AdressBarEntry
    {
        public string Text = "";
        public int ID = -1;
        public AdressBarEntry(string txt, int uid)
        {
            this.Text = txt;
            this.ID = uid;
        }
    }

    public class AdressBar : Control
    {
        private Image imgAdressBarLandscape, imgAdressBarPortrait, imgSelectedAdress;
        private AdressBarEntry[] barEntries;
        private Brush textBrush = new SolidBrush(Color.Black);
        public event IntDelegate folderSelected;
        private Font textFont = new Font("Calibri", 7f, FontStyle.Regular);
        private bool smartFocus = false;
        /// <summary>
        /// Index into barEntries of the highlighted entry; Left and Right in sendKey keep it
        /// between 0 and the last index.
        /// </summary>
        private int selectedIndex = 0;
        public void setBarEntries(AdressBarEntry[] entries)
        {
            this.selectedIndex = 0;
            barEntries = entries;
            Invalidate();
        }
        public AdressBar()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("Evvaro.AdressBar", typeof(AdressBar).Assembly);
            imgAdressBarLandscape = (Image)resources.GetObject("AdressBarLandscape");
            imgAdressBarPortrait = (Image)resources.GetObject("AdressBarPortrait");
            imgSelectedAdress = (Image)resources.GetObject("SelectedAddress");
            this.Paint += new PaintEventHandler(AdressBar_Paint);
        }
        public void giveSmartFocus()
        {
            this.smartFocus = true;
            this.Invalidate();
        }
        public void removeSmartFocus()
        {
            this.smartFocus = false;
            this.Invalidate();
        }
        public bool gotSmartFocus()
        {
            return smartFocus;
        }
        /// <summary>
        /// Returns true when the key was handled here. Left and Right step the selection, but at
        /// either end they stay put and return false; for example, Right on the last of three
        /// entries leaves index 2. Up and every other key except Enter also return false.
        /// </summary>
        public bool sendKey(Keys key)
        {
            bool toReturn = true;
            switch (key)
            {
                case Keys.Enter:
                    if (folderSelected != null)
                    {
                        folderSelected(this.barEntries[this.selectedIndex].ID);
                    }
                    break;
                case Keys.Left:
                    this.selectedIndex--;
                    if (this.selectedIndex < 0)
                    {
                        selectedIndex = 0;
                        toReturn = false;
                    }
                    break;
                case Keys.Right:
                    this.selectedIndex++;
                    if (this.selectedIndex >= barEntries.Length)
                    {
                        selectedIndex = barEntries.Length - 1;
                        toReturn = false;
                    }
                    break;
                case Keys.Up:
                    toReturn = false;
                    break;
                default:
                    toReturn = false;
                    break;
            }
            this.Invalidate();
            return toReturn;
        }

        private void AdressBar_Paint(object sender, PaintEventArgs e)
        {
            bool isLandscape = false;
            // Landscape is chosen when the primary screen's full width exceeds its working-area
            // height.
            if (Screen.PrimaryScreen.Bounds.Width > Screen.PrimaryScreen.WorkingArea.Height)
                isLandscape = true;
        
            if(isLandscape)
			    e.Graphics.DrawImage(imgAdressBarLandscape,new Rectangle(0,0,this.Width, this.Height),new Rectangle(0,0,imgAdressBarLandscape.Width ,imgAdressBarLandscape.Height),GraphicsUnit.Pixel);
            else
                e.Graphics.DrawImage(imgAdressBarPortrait,new Rectangle(0,0,this.Width, this.Height),new Rectangle(0,0,imgAdressBarPortrait.Width ,imgAdressBarPortrait.Height),GraphicsUnit.Pixel);
            int i = (int)(6f * Utils.DpiHelper.getRatio());
            if (barEntries != null)
            {
                for (int j = 0; j < barEntries.Length; j++)
                {
                    // Each entry's box starts 2 scaled pixels left of its text, spans the measured
                    // width of the text plus " > ", and leaves 6 scaled pixels above and below.
                    // With a ratio of 2 and i = 12, the box starts at x 8, y 12, and i then
                    // advances by the box width to place the next entry.
                    Rectangle selectionRect = new Rectangle(i - (int)(2f * Utils.DpiHelper.getRatio()), (int)(Utils.DpiHelper.getRatio() * 6f), (int)e.Graphics.MeasureString(barEntries[j].Text + " > ", textFont).Width, this.Height - (int)(12f * Utils.DpiHelper.getRatio()));
                    if (selectedIndex == j && smartFocus)
                        e.Graphics.DrawImage(imgSelectedAdress, selectionRect, new Rectangle(0, 0, imgSelectedAdress.Width, imgSelectedAdress.Height), GraphicsUnit.Pixel);
                    e.Graphics.DrawString(barEntries[j].Text + " >", textFont, textBrush, (float)i, 10.0f);
                    i += selectionRect.Width;
                }
            }

        }
    }
}
