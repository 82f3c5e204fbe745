// Stand-in for OpenNETCF.Windows.Forms.TextBoxEx (OpenNETCF Smart Device Framework), an extended
// text box. The forms use only TextBox members, and the desktop TextBox provides them.
using System;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
	public class TextBoxEx : TextBox
	{
		public TextBoxEx()
			: base()
		{
		}
	}
}
