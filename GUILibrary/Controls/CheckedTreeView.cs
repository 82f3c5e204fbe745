/*
 * A TreeView subclass that adds nothing to it; its constructor is empty.
 */
using System.Windows.Forms;

namespace GUILibrary.Controls
{
    public class CheckedTreeview : TreeView
    {
        public CheckedTreeview()
        {
        }
    }
}
