// Stand-in for the OpenMacroBoard.SDK library (macro boards such as the Stream Deck; not served on NuGet
// here): the board interface, key bitmaps and the extensions the kernel calls, plus StandInBoard, a board
// in memory that keeps each key's last image and lets a caller press and release keys.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;

namespace OpenMacroBoard.SDK
{
    public interface IMacroBoard : IDisposable
    {
        /// <summary>The keys' rectangles in pixels, indexed by key id.</summary>
        IReadOnlyList<Rectangle> Keys { get; }
        bool IsConnected { get; }
        event EventHandler<KeyEventArgs> KeyStateChanged;
        event EventHandler<ConnectionEventArgs> ConnectionStateChanged;
        void SetKeyBitmap(int keyId, KeyBitmap bitmapData);
        void SetBrightness(byte percent);
        void ShowLogo();
    }

    public class KeyEventArgs : EventArgs
    {
        public KeyEventArgs(int key, bool isDown)
        {
            Key = key;
            IsDown = isDown;
        }

        public int Key { get; }
        public bool IsDown { get; }
    }

    public class ConnectionEventArgs : EventArgs
    {
        public ConnectionEventArgs(bool newConnectionState)
        {
            NewConnectionState = newConnectionState;
        }

        public bool NewConnectionState { get; }
    }

    /// <summary>An image for one key: BGR24 pixels, row by row.</summary>
    public sealed class KeyBitmap
    {
        public static KeyBitmapFactory Create { get; } = new KeyBitmapFactory();

        private readonly byte[] bgr;

        internal KeyBitmap(int width, int height, byte[] bgr)
        {
            Width = width;
            Height = height;
            this.bgr = bgr;
        }

        public int Width { get; }
        public int Height { get; }

        public Color GetPixel(int x, int y)
        {
            var i = (y * Width + x) * 3;
            return Color.FromArgb(bgr[i + 2], bgr[i + 1], bgr[i]);
        }
    }

    public sealed class KeyBitmapFactory
    {
        public KeyBitmap FromBitmap(Bitmap bitmap)
        {
            if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));
            int w = bitmap.Width, h = bitmap.Height;
            var data = new byte[w * h * 3];
            using (var copy = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(copy))
                    g.DrawImage(bitmap, new Rectangle(0, 0, w, h));
                var bits = copy.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                try
                {
                    for (var y = 0; y < h; y++)
                        Marshal.Copy(bits.Scan0 + y * bits.Stride, data, y * w * 3, w * 3);
                }
                finally
                {
                    copy.UnlockBits(bits);
                }
            }
            return new KeyBitmap(w, h, data);
        }

        public KeyBitmap FromGraphics(int width, int height, Action<Graphics> draw)
        {
            using (var bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(bitmap))
                    draw(g);
                return FromBitmap(bitmap);
            }
        }
    }

    public static class MacroBoardExtensions
    {
        /// <summary>Shows the same image on every key.</summary>
        public static void SetKeyBitmap(this IMacroBoard board, KeyBitmap bitmap)
        {
            for (var i = 0; i < board.Keys.Count; i++)
                board.SetKeyBitmap(i, bitmap);
        }

        /// <summary>Scales the image over the whole key area and gives each key its part.</summary>
        public static void DrawFullScreenBitmap(this IMacroBoard board, Bitmap bitmap)
        {
            var area = new Rectangle(0, 0, board.Keys.Max(k => k.Right), board.Keys.Max(k => k.Bottom));
            using (var full = new Bitmap(area.Width, area.Height, PixelFormat.Format24bppRgb))
            {
                using (var g = Graphics.FromImage(full))
                    g.DrawImage(bitmap, area);
                for (var i = 0; i < board.Keys.Count; i++)
                    using (var part = full.Clone(board.Keys[i], PixelFormat.Format24bppRgb))
                        board.SetKeyBitmap(i, KeyBitmap.Create.FromBitmap(part));
            }
        }
    }

    /// <summary>
    /// A board in memory: a grid of square keys that keeps each key's last image (GetKeyBitmap), and whose
    /// keys a caller presses and releases with Press.
    /// </summary>
    public class StandInBoard : IMacroBoard
    {
        private readonly KeyBitmap[] images;

        public StandInBoard(int columns, int rows, int keySize = 72, int gap = 12)
        {
            var keys = new List<Rectangle>();
            for (var y = 0; y < rows; y++)
                for (var x = 0; x < columns; x++)
                    keys.Add(new Rectangle(x * (keySize + gap), y * (keySize + gap), keySize, keySize));
            Keys = keys.AsReadOnly();
            images = new KeyBitmap[keys.Count];
        }

        public IReadOnlyList<Rectangle> Keys { get; }
        public bool IsConnected { get; private set; } = true;
        public byte Brightness { get; private set; } = 100;

        public event EventHandler<KeyEventArgs> KeyStateChanged;
        public event EventHandler<ConnectionEventArgs> ConnectionStateChanged;

        public void SetKeyBitmap(int keyId, KeyBitmap bitmapData) => images[keyId] = bitmapData;
        public KeyBitmap GetKeyBitmap(int keyId) => images[keyId];
        public void SetBrightness(byte percent) => Brightness = percent;
        public void ShowLogo() => Array.Clear(images, 0, images.Length);

        public void Press(int keyId, bool down) => KeyStateChanged?.Invoke(this, new KeyEventArgs(keyId, down));

        public void SetConnected(bool connected)
        {
            IsConnected = connected;
            ConnectionStateChanged?.Invoke(this, new ConnectionEventArgs(connected));
        }

        public void Dispose()
        {
        }
    }
}
