using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LumosLIB.GUI.Windows.PropertyGrid
{
    /// <summary>
    /// Keeps a bitmap as PNG bytes, so it can be serialized. Null is kept as no bytes.
    /// </summary>
    [Serializable]
    public class SerializableBitmap
    {
        byte[] _png;
        public byte[] PNG { get { return _png ?? new byte[0]; } set { _png = value; } }

        /// <summary>
        /// A null wrapper or one without bytes gives null.
        /// </summary>
        public static explicit operator Bitmap(SerializableBitmap i)
        {
            if (i == null || i.PNG.Length == 0) return null;
            using (var stream = new MemoryStream(i.PNG))
            using (var image = Image.FromStream(stream))
                return new Bitmap(image);
        }

        public static implicit operator SerializableBitmap(Bitmap val)
        {
            var ret = new SerializableBitmap();
            if (val != null)
                using (var stream = new MemoryStream())
                {
                    val.Save(stream, ImageFormat.Png);
                    ret.PNG = stream.ToArray();
                }
            return ret;
        }
    }
}
