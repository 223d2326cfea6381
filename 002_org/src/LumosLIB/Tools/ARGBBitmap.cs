using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace LumosLIB.Tools
{
	/// <summary>
	/// Color-typed FastBitmap: pixels are built with Color.FromArgb, and _lock defaults to true.
	/// </summary>
	public class FastBitmap : FastBitmap<Color>
	{
		public FastBitmap(Bitmap inputBitmap, bool _lock = true) : base(inputBitmap, (a, r, g, b) => Color.FromArgb(a, r, g, b), _lock)
		{
		}
	}

	/// <summary>
	/// Color of the pixel
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	struct PixelData
	{
		/// <summary>
		/// the blue.
		/// </summary>
		public byte blue;

		/// <summary>
		/// the green.
		/// </summary>
		public byte green;

		/// <summary>
		/// the red.
		/// </summary>
		public byte red;

		/// <summary>
		/// the alpha.
		/// </summary>
		public byte alpha;

		/// <summary>
		/// Prints alpha, red, green, blue, unlike the field order.
		/// </summary>
		public override string ToString()
		{
			return "(" + alpha + ", " + red + ", " + green + ", " + blue + ")";
		}
	}
}
