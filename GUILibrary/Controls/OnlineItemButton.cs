/*
 * A button that carries one online item's description, link, title, date and enclosure strings,
 * and shows whether it is selected through its border color. The five-argument constructor sets
 * light blue, white and black colors and stores the strings; getters return them unchanged. The
 * parameterless constructor leaves every string null and keeps the base colors.
 */
using System.Drawing;
using OpenNETCF.Drawing;

namespace GUILibrary.Controls
{
    public class OnlineItemButton : EvvaroSmartButton
    {
        string description;
        string link;
        string title;
        string date;
        string enclosure;
        public OnlineItemButton(string desc, string link, string title, string date, string enclosure)
        {
            BackColor = Color.LightBlue;
            BorderColor = Color.White;
            ForeColor = Color.Black;
            TextAlign = OpenNETCF.Drawing.ContentAlignment.TopCenter;

            this.description = desc;
            this.date = date;
            this.link = link;
            this.title = title;
            this.enclosure = enclosure;
        }
        public OnlineItemButton()
        {
        }

        public string getTitle()
        {
            return title;
        }

        public string getDate()
        {
            return date;
        }

        public string getDescription()
        {
            return description;
        }

        public string getLink()
        {
            return link;
        }

        public string getEnclosure()
        {
            return enclosure;
        }

        /// <summary>
        /// Only the border color changes here; the base class isSelected flag is not set, so
        /// IsSelected() does not reflect this call.
        /// </summary>
        public void setSelected()
        {
            BorderColor = Color.FromArgb(18, 143, 255);
        }

        /// <summary>
        /// Restores the white border the five-argument constructor sets.
        /// </summary>
        public void setUnselected()
        {
            BorderColor = Color.White;
        }
    }
}
