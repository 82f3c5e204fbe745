/*
 * Holds one tile's name, subtitle, ID, image and folder flag, set once in the constructor and
 * exposed only through read-only properties. The explorer reads isFolder and ID from the entry
 * that raised a selection to decide which event to fire.
 */
using System.Drawing;

namespace Evvaro
{
    public class TileViewEntry
    {
        private Image m_image;
        private bool m_isFolder = false;
        private int m_id = -1;
        private string m_name = "";
        private string m_Subtitle = "";

        public TileViewEntry(string name, int id, bool isFolder, Image img, string SubTitle)
        {
            this.m_image = img;
            this.m_isFolder = isFolder;
            this.m_name = name;
            this.m_id = id;
            this.m_Subtitle = SubTitle;
        }
        public bool isFolder
        {
            get { return m_isFolder; }
        }
        public int ID
        {
            get { return m_id; }
        }
        public Image Image
        {
            get { return m_image; }
        }
        public string subTitle
        {
            get { return m_Subtitle; }
        }
        public string Name
        {
            get { return m_name; }
        }
    }
}
