/*
 * Keeps a font only as its invariant FontConverter string and lets a property grid edit each font
 * attribute as a sub-property. Each getter parses the string into a temporary Font, reads one
 * value and disposes it. Each setter goes through setFont, which parses the string, swaps in the
 * one changed value, rebuilds the font and writes a new string back. FontString is the only state,
 * so every access pays for a parse.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace LumosLIB.GUI.Windows.PropertyGrid
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [RefreshProperties(RefreshProperties.All)]
    public class SerializableFont
    {
        string _font;
        /// <summary>
        /// Hidden from the grid, which shows the individual font attributes below instead.
        /// </summary>
        [Browsable(false)]
        public string FontString { get { return _font ?? string.Empty; } set { _font = value; } }

        public override string ToString()
        {
            return FontString;
        }

        public override bool Equals(object obj)
        {
            if (obj is SerializableFont)
                return object.Equals(FontString, ((SerializableFont)obj).FontString);
            else
                return false;
        }

        public override int GetHashCode()
        {
            return FontString.GetHashCode();
        }

        public static explicit operator string(SerializableFont i) { return i == null ? null : i.ToString(); }
        public static implicit operator SerializableFont(string val)
        {
            var ret = new SerializableFont();
            ret.FontString = val;
            return ret;
        }

        #region Non-Browsable

        Font getFont()
        {
            // Throws if FontString cannot be parsed. An empty string, which FontConverter turns into
            // null, gives the default font.
            return (Font)new FontConverter().ConvertFromInvariantString(FontString) ?? SystemFonts.DefaultFont;
        }

        /// <summary>
        /// Only the arguments that are given replace current values, and every null argument keeps
        /// the value from the parsed font. Example: setting Bold to true on a 10pt Arial string
        /// keeps the name Arial, the size 10 and the other flags, and stores a string that now also
        /// carries the bold style.
        /// </summary>
        void setFont(string name = null, float? size = null, GraphicsUnit? unit = null, bool? bold = null, byte? gdiCharSet = null, 
            bool? gdiVerticalFont = null, bool? italic = null, bool? strikeout = null, bool? underline = null)
        {
            var f = getFont();
            // The keys must match the Font property names that FontConverter.CreateInstance looks
            // up when it builds the new font.
            var dict = new System.Collections.Generic.Dictionary<string, object>();
            dict["Name"] = name ?? f.Name;
            dict["Size"] = size ?? f.Size;
            dict["Unit"] = unit ?? f.Unit;
            dict["Bold"] = bold ?? f.Bold;
            dict["GdiCharSet"] = gdiCharSet ?? f.GdiCharSet;
            dict["GdiVerticalFont"] = gdiVerticalFont ?? f.GdiVerticalFont;
            dict["Italic"] = italic ?? f.Italic;
            dict["Strikeout"] = strikeout ?? f.Strikeout;
            dict["Underline"] = underline ?? f.Underline;
            // Every value has been read into the dictionary by this point, so the parsed font is
            // no longer needed.
            f.Dispose();

            var fc = new FontConverter();
            // The rebuilt font exists only to be turned back into the invariant string and is
            // disposed straight after.
            using (var nf = (Font)fc.CreateInstance(dict))
                FontString = fc.ConvertToInvariantString(nf);
        }

        #endregion

        #region Properties

        /// <summary>
        /// These attributes tie each sub-property to its parent in the grid: a change is reported
        /// to the parent, and RefreshProperties.All makes the grid re-read every value, since each
        /// setter rewrites the whole FontString.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public string Name
        {
            get { using (var f = getFont()) return f.Name; }
            // A null name falls back to the current name in setFont, so assigning null leaves the
            // font name unchanged.
            set { setFont(value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public float Size
        {
            get { using (var f = getFont()) return f.Size; }
            // The number is read in the font's current Unit, so changing Unit alone keeps this
            // number and reinterprets it in the new unit.
            set { setFont(size: value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public GraphicsUnit Unit
        {
            get { using (var f = getFont()) return f.Unit; }
            set { setFont(unit: value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public bool Bold
        {
            get { using (var f = getFont()) return f.Bold; }
            set { setFont(bold: value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public byte GdiCharSet
        {
            get { using (var f = getFont()) return f.GdiCharSet; }
            set { setFont(gdiCharSet: value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public bool GdiVerticalFont
        {
            get { using (var f = getFont()) return f.GdiVerticalFont; }
            set { setFont(gdiVerticalFont: value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public bool Italic
        {
            get { using (var f = getFont()) return f.Italic; }
            set { setFont(italic: value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public bool Strikeout
        {
            get { using (var f = getFont()) return f.Strikeout; }
            set { setFont(strikeout: value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public bool Underline
        {
            get { using (var f = getFont()) return f.Underline; }
            set { setFont(underline: value); }
        }

        #endregion
    }
}
