/*
 * Wraps an image reference string as its own type so it can be edited and compared, with
 * conversions to and from string.
 */
using System;
using System.Xml.Serialization;

namespace LumosLIB.GUI.Windows.PropertyGrid
{
    [Serializable]
    public class BackgroundImage
    {
        string _image;
        /// <summary>
        /// A null value reads back as empty, so null and empty images compare equal and share a
        /// hash code.
        /// </summary>
        public string Image { get { return _image ?? string.Empty; } set { _image = value; } }

        public override string ToString()
        {
            return Image;
        }

        public override bool Equals(object obj)
        {
            if (obj is BackgroundImage)
                return object.Equals(Image, ((BackgroundImage)obj).Image);
            else
                return false;
        }

        public override int GetHashCode()
        {
            return Image.GetHashCode();
        }

        public static explicit operator string(BackgroundImage i) { return i == null ? null : i.ToString(); }
        public static implicit operator BackgroundImage(string val)
        {
            var ret = new BackgroundImage();
            ret.Image = val;
            return ret;
        }
    }
}
