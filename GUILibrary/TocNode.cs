/*
 * Declares a delegate that receives the tree node that was clicked.
 */
using System.Windows.Forms;

namespace GUILibrary
{
    public delegate void TocNode(TreeNode clickedNode); 
}
