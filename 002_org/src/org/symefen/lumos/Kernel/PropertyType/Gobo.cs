using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A gobo at GoboIndex on the gobo wheel GobowheelIndex. A wheelless gobo has the wheel -1 and
    /// keeps the wheel it came from as SourceWheelIndex.
    /// </summary>
    [Serializable]
    public class Gobo : AbstractEnumItem {
        public static readonly Gobo Open = new Gobo("Open", -1, true, 0);

        private readonly int sourceWheel;

        public Gobo(string caption, int wheel, bool isOpen, int goboIndex) : this(caption, wheel, isOpen, goboIndex, wheel) {
        }

        private Gobo(string caption, int wheel, bool isOpen, int goboIndex, int sourceWheel) : base(caption, wheel, isOpen, goboIndex) {
            this.sourceWheel = sourceWheel;
        }

        public int GobowheelIndex => Wheel;

        public int SourceWheelIndex => sourceWheel;

        public int GoboIndex => Index;

        public string GoboName { get; set; }

        /// <summary>
        /// The same gobo taken off its wheel: GobowheelIndex becomes -1, SourceWheelIndex keeps
        /// the wheel.
        /// </summary>
        public Gobo ToWheellessValue() => new Gobo(Caption, -1, IsOpen, GoboIndex, sourceWheel) { GoboName = GoboName };

        public override bool Equals(object obj) {
            Gobo other = obj as Gobo;
            return other != null && other.Caption == Caption && other.Wheel == Wheel && other.sourceWheel == sourceWheel &&
                   other.Index == Index && other.IsOpen == IsOpen && other.GoboName == GoboName;
        }

        public override int GetHashCode() => (Caption ?? string.Empty).GetHashCode() + 17 * Wheel + 31 * Index;

        public override string ToString() => GoboName ?? Caption;
    }
}
