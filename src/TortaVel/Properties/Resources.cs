using System.Drawing;

namespace TortaVel.Properties
{
	/// <summary>
	/// The program's images. The art is not part of this source: each image is a blank placeholder
	/// of the size of the control that shows it.
	/// </summary>
	internal static class Resources
	{
		private static Bitmap Blank(int width, int height)
		{
			return new Bitmap(width, height);
		}

		internal static Bitmap mini_dark { get { return Blank(17, 12); } }
		internal static Bitmap mini_light { get { return Blank(17, 12); } }
		internal static Bitmap close_dark { get { return Blank(17, 12); } }
		internal static Bitmap close_light { get { return Blank(17, 12); } }
		internal static Bitmap _break { get { return Blank(226, 59); } }
		internal static Bitmap c1 { get { return Blank(226, 59); } }
		internal static Bitmap c2 { get { return Blank(226, 59); } }
		internal static Bitmap traffic_red { get { return Blank(29, 37); } }
		internal static Bitmap traffic_yellow { get { return Blank(29, 37); } }
		internal static Bitmap traffic_green { get { return Blank(29, 37); } }
		internal static Bitmap background { get { return Blank(533, 447); } }
		internal static Bitmap find { get { return Blank(16, 16); } }
		internal static Bitmap ok { get { return Blank(16, 16); } }
		internal static Bitmap warning { get { return Blank(16, 16); } }
		internal static Bitmap error { get { return Blank(16, 16); } }
	}
}
