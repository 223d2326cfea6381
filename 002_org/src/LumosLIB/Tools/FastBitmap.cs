using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace LumosLIB.Tools
{
	/// <summary>
	/// Pixel access on a bitmap through LockBits (32 bpp ARGB, laid out as PixelData). With _lock
	/// the bits are locked from construction until Dispose; without it the calls go to the
	/// bitmap's own GetPixel/SetPixel. The converter builds a T from (a, r, g, b).
	/// </summary>
	public class FastBitmap<T> : IDisposable
	{
		private readonly Bitmap bitmap;
		private readonly Func<byte, byte, byte, byte, T> converter;
		private BitmapData data;

		public FastBitmap(Bitmap inputBitmap, Func<byte, byte, byte, byte, T> converter, bool _lock = true)
		{
			if (inputBitmap == null) throw new ArgumentNullException(nameof(inputBitmap));
			if (converter == null) throw new ArgumentNullException(nameof(converter));
			this.bitmap = inputBitmap;
			this.converter = converter;
			if (_lock)
				data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
		}

		private IntPtr pixelAddress(int x, int y)
		{
			if (x < 0 || y < 0 || x >= data.Width || y >= data.Height) throw new ArgumentOutOfRangeException(x < 0 || x >= data.Width ? "x" : "y");
			return data.Scan0 + y * data.Stride + x * Marshal.SizeOf(typeof(PixelData));
		}

		public void SetPixel(int x, int y, Color c)
		{
			if (data == null)
			{
				bitmap.SetPixel(x, y, c);
				return;
			}
			Marshal.StructureToPtr(new PixelData { alpha = c.A, red = c.R, green = c.G, blue = c.B }, pixelAddress(x, y), false);
		}

		public T GetPixel(int x, int y)
		{
			if (data == null)
			{
				Color c = bitmap.GetPixel(x, y);
				return converter(c.A, c.R, c.G, c.B);
			}
			PixelData p = (PixelData)Marshal.PtrToStructure(pixelAddress(x, y), typeof(PixelData));
			return converter(p.alpha, p.red, p.green, p.blue);
		}

		public void Dispose()
		{
			if (data != null)
			{
				bitmap.UnlockBits(data);
				data = null;
			}
		}
	}
}
