using System;
using System.Drawing;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Input.v2;

namespace org.symefen.lumos.src.Kernel.Input.v2.GeneralInput
{
    /// <summary>
    /// A sink for images of a fixed size. A bitmap of another size is scaled to Size before it is
    /// handed to the owner, unless the owner processes bitmaps by itself, which then gets every
    /// value as it came.
    /// </summary>
    public class BitmapInputSink : AbstractInputSink
    {
        private readonly Func<object, bool> setBitmap;

        public BitmapInputSink(string id, string displayName, ParameterCategory category, Size size, Func<object, bool> setBitmap)
            : base(id, displayName, category)
        {
            if (setBitmap == null) throw new ArgumentNullException("setBitmap");
            Size = size;
            this.setBitmap = setBitmap;
        }

        public Size Size { get; }

        protected virtual bool OwnerProcessBitmapByTheySelfe => false;

        public override bool UpdateValue(object newValue)
        {
            if (OwnerProcessBitmapByTheySelfe)
                return setBitmap(newValue);

            var bitmap = newValue as Bitmap;
            if (bitmap == null) return false;
            if (bitmap.Size == Size)
                return setBitmap(bitmap);
            using (var scaled = new Bitmap(bitmap, Size))
                return setBitmap(scaled);
        }

        public override EWellKnownInputType AutoGraphIOType => EWellKnownInputType.BITMAP;
        public override object Min => null;
        public override object Max => null;
    }
}
