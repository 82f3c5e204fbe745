// Stand-in for OpenNETCF.Drawing.ContentAlignment (OpenNETCF Smart Device Framework): where
// content sits in a rectangle. The values are those of System.Drawing.ContentAlignment: the low,
// middle and high nibble are the top, middle and bottom row, and in each nibble 1, 2 and 4 are
// left, centre and right.
using System;

namespace OpenNETCF.Drawing
{
	public enum ContentAlignment
	{
		TopLeft = 0x001,
		TopCenter = 0x002,
		TopRight = 0x004,
		MiddleLeft = 0x010,
		MiddleCenter = 0x020,
		MiddleRight = 0x040,
		BottomLeft = 0x100,
		BottomCenter = 0x200,
		BottomRight = 0x400
	}
}
