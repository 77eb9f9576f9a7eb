/*
 * Holds a mutable integer X and Y pair as a value type.
 */
using System.Windows.Forms;

internal struct MOUSEOFFSET
{
	public int X;

	public int Y;
}
