using System;
using System.Drawing;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A colour of a colour wheel or of a vendor's gel list: the colour, an optional stable ID,
    /// the caption, the wheel and the slot index on that wheel.
    /// </summary>
    [Serializable]
    public class EnumColor : AbstractEnumItem {
        private readonly Color _color;
        private readonly string _id;

        public EnumColor(Color color, string id, string caption, int colorwheelIndex, int colorIndex)
            : base(caption, colorwheelIndex, false, colorIndex) {
            _color = color;
            _id = id;
        }

        public Color ColorColor => _color;

        public bool HasID => !string.IsNullOrEmpty(_id);

        /// <summary>
        /// The given ID, else the caption (see AbstractEnumItem.ID).
        /// </summary>
        public override string ID => HasID ? _id : base.ID;

        public int ColorwheelIndex => Wheel;

        public int ColorIndex => Index;

        public override Color? ImageColor => _color;

        /// <summary>
        /// A colour that is on no wheel: wheel and index are -1 and the caption is the colour's
        /// name (its hex code if it has none).
        /// </summary>
        public static EnumColor FromColor(Color c) {
            string caption = c.IsNamedColor ? c.Name : string.Format("#{0:x2}{1:x2}{2:x2}", c.R, c.G, c.B);
            return FromColor(c, null, caption);
        }

        public static EnumColor FromColor(Color c, string id, string name) {
            return new EnumColor(c, id, name, -1, -1);
        }

        public static explicit operator Color(EnumColor c) => c.ColorColor;

        public static explicit operator LumosColor(EnumColor c) => c == null ? null : (LumosColor)c.ColorColor;

        public override bool Equals(object obj) {
            EnumColor other = obj as EnumColor;
            return other != null && other._color.ToArgb() == _color.ToArgb() && other._id == _id &&
                other.Caption == Caption && other.ColorwheelIndex == ColorwheelIndex && other.ColorIndex == ColorIndex;
        }

        public override int GetHashCode() => _color.ToArgb() ^ (Caption ?? string.Empty).GetHashCode();

        public override string ToString() => Caption;
    }
}
