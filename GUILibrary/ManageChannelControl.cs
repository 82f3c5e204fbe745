/*
 * A button for one channel that shows the channel name with its size in kilobytes and keeps the
 * channel ID for later lookup. Selection changes only the background and border colors.
 */
using System.Drawing;
using OpenNETCF.Drawing;

namespace GUILibrary
{
    public class ManageChannelControl : EvvaroSmartButton
    {
        int channelID;

        public ManageChannelControl(int chanId,string channelName,int sizeInKB)
        {
            BackColor = Color.FromArgb(239, 239, 239);
            BorderColor = Color.White;
            ForeColor = Color.Black;
            TextAlign = OpenNETCF.Drawing.ContentAlignment.TopCenter;

            Font = new Font("Segoe Condensed", 9, FontStyle.Regular);
            // Overrides the black ForeColor set a few lines above, so the text is drawn in blue.
            this.ForeColor = Color.FromArgb(73, 167, 254);

            channelID = chanId;
            // For example, name "News" with size 12 gives the text "News :: 12 kB".
            Text = channelName + " :: " + sizeInKB.ToString()+" kB";
        }

        public int getChannelId()
        {
            return channelID;
        }

        /// <summary>
        /// Only the colors change here; the base isSelected flag stays as it was.
        /// </summary>
        public void setSelected()
        {
            BackColor = Color.White;
                BorderColor = Color.FromArgb(245, 197, 1);
        }

        /// <summary>
        /// These are the same colors the constructor sets, which returns the button to its initial
        /// look.
        /// </summary>
        public void setUnselected()
        {
                BackColor =Color.FromArgb(239, 239, 239);
                BorderColor = Color.White;
        }
    }
}
