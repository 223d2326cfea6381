/*
 * Wraps a StringFormat so a property grid can show its alignment, line alignment, flags and
 * trimming as expandable sub-properties. Unlike the string-backed wrappers, it holds the
 * StringFormat object itself, and each property reads or writes that object directly.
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
    public class SerializableStringFormat
    {
        /// <summary>
        /// StringFormat is a reference type, so the wrapper and whoever passed the instance in
        /// share one object, and edits made through either side show in both.
        /// </summary>
        StringFormat _stringFormat;
        [Browsable(false)]
        public StringFormat StringFormat
        {
            get { return _stringFormat; }
            set { _stringFormat = value; }
        }

        /// <summary>
        /// ToString, GetHashCode and every sub-property dereference StringFormat, so it must be set
        /// before any of them is used.
        /// </summary>
        public override string ToString()
        {
            return StringFormat.ToString();
        }

        public override bool Equals(object obj)
        {
            // Equality is whatever the wrapped StringFormat objects' own Equals returns, and two
            // null formats count as equal.
            if (obj is SerializableStringFormat)
                return object.Equals(StringFormat, ((SerializableStringFormat)obj).StringFormat);
            else
                return false;
        }

        public override int GetHashCode()
        {
            return StringFormat.GetHashCode();
        }

        public static explicit operator StringFormat(SerializableStringFormat i) { return i == null ? null : i.StringFormat; }
        /// <summary>
        /// Wraps the given instance as it is; a null argument gives a wrapper whose StringFormat is
        /// null, and the explicit operator back returns null only for a null wrapper.
        /// </summary>
        public static implicit operator SerializableStringFormat(StringFormat val)
        {
            var ret = new SerializableStringFormat();
            ret.StringFormat = val;
            return ret;
        }

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public StringAlignment LineAlignment
        {
            get { return StringFormat.LineAlignment; }
            set { StringFormat.LineAlignment = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public StringAlignment Alignment
        {
            get { return StringFormat.Alignment; }
            set { StringFormat.Alignment = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public StringFormatFlags FormatFlags
        {
            get { return StringFormat.FormatFlags; }
            set { StringFormat.FormatFlags = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [NotifyParentProperty(true)]
        public StringTrimming Trimming
        {
            get { return StringFormat.Trimming; }
            set { StringFormat.Trimming = value; }
        }

        #endregion
    }
}
