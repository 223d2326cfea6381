using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// Colours on rings around a centre (ring 0 innermost); each ring has its own number of
    /// segments and an angle offset in degrees.
    /// </summary>
    [Serializable]
    public class Radix {
        private readonly Color[][] colors;
        private double[] angleOffsets;

        private Radix(Color[][] colors) {
            this.colors = colors;
            angleOffsets = new double[colors.Length];
            Empty = true;
        }

        public int Rings => colors.Length;

        /// <summary>
        /// The number of segments of the ring.
        /// </summary>
        public int this[int ring] => colors[ring].Length;

        public Color this[int ring, int segment] {
            get { return colors[ring][segment]; }
            set { colors[ring][segment] = value; }
        }

        public Color this[RadixPoint point] {
            get { return this[point.Ring, point.Segment]; }
            set { this[point.Ring, point.Segment] = value; }
        }

        /// <summary>
        /// One offset per ring; a shorter array set here is padded with 0.
        /// </summary>
        public double[] AngleOffsets {
            get { return angleOffsets; }
            set {
                angleOffsets = new double[Rings];
                if (value != null) Array.Copy(value, angleOffsets, Math.Min(value.Length, Rings));
            }
        }

        public bool Empty { get; set; }

        public ERadixShape Shape { get; set; }

        public IEnumerable<IEnumerable<Color>> Colors => colors.Select(c => c.ToList()).ToList();

        /// <summary>
        /// Null when the ring or segment does not exist.
        /// </summary>
        public Color? TryGetColor(int ring, int segment) {
            if (ring < 0 || ring >= Rings || segment < 0 || segment >= colors[ring].Length) return null;
            return colors[ring][segment];
        }

        public void SetRingColor(int ring, Color color) {
            for (int seg = 0; seg < colors[ring].Length; seg++) colors[ring][seg] = color;
        }

        /// <summary>
        /// All points, from the centre outwards: ring by ring, each ring segment by segment.
        /// </summary>
        public IEnumerable<RadixPoint> GetPoints() {
            for (int ring = 0; ring < Rings; ring++)
                for (int seg = 0; seg < colors[ring].Length; seg++)
                    yield return new RadixPoint(ring, seg);
        }

        /// <summary>
        /// A radix with one ring per array, holding a copy of its colours; it is not Empty.
        /// </summary>
        public static Radix FromColors(Color[][] colors) {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            return new Radix(colors.Select(c => (Color[])c.Clone()).ToArray()) { Empty = false };
        }

        public override bool Equals(object obj) {
            Radix other = obj as Radix;
            return other != null && other.Empty == Empty && other.Shape == Shape && other.angleOffsets.SequenceEqual(angleOffsets) &&
                   other.Rings == Rings && Enumerable.Range(0, Rings).All(r =>
                       other.colors[r].Select(c => c.ToArgb()).SequenceEqual(colors[r].Select(c => c.ToArgb())));
        }

        public override int GetHashCode() => Rings;
    }
}
