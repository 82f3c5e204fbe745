/*
 * A smart button whose selection state shows as a border color: red when selected and white when
 * not. Painting is left entirely to the base button.
 */
using OpenNETCF.Drawing;
using OpenNETCF.Windows.Forms;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary.Controls
{
    public class PaintableSmartButton : EvvaroSmartButton
    {
        Rectangle rect;


        public override void Select()
        {
            base.Select();
            this.BorderColor = Color.Red;
        }

        /// <summary>
        /// The color is reset before the base call, and the base result is returned unchanged. It
        /// is true only if the button was selected before.
        /// </summary>
        public override bool UnSelect()
        {
            this.BorderColor = Color.White;
            return base.UnSelect();
        }

        public void setBackgroundImage(Image image)
        {
            this.Image = image;
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
