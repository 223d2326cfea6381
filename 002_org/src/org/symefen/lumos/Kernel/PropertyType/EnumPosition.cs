using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A position offered as an entry of an enumeration; its caption is the position's text.
    /// </summary>
    [Serializable]
    public class EnumPosition : AbstractEnumItem {
        public Position PositionPosition { get; }

        private EnumPosition(Position position) : base(position.ToString(), -1, false, -1) {
            PositionPosition = position;
        }

        public static EnumPosition FromPosition(Position position) {
            if (position == null) throw new ArgumentNullException(nameof(position));
            return new EnumPosition(position);
        }

        public override bool Equals(object obj) => Equals((obj as EnumPosition)?.PositionPosition, PositionPosition);

        public override int GetHashCode() => PositionPosition.GetHashCode();

        public override string ToString() => Caption;
    }
}
