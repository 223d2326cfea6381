/*
 * Value type pairing a ring index with a segment index. Two points are equal exactly when both
 * integers match.
 */
using System;

namespace org.symefen.lumos.Kernel.PropertyType
{
    public struct RadixPoint: IEquatable<RadixPoint>
    {
        public int Ring;
        public int Segment;

        public RadixPoint(int ring, int segment){
            this.Ring = ring;
            this.Segment = segment;
        }

        public override bool Equals(object obj)
        {
            return obj is RadixPoint && Equals((RadixPoint)obj);
        }

        public bool Equals(RadixPoint other)
        {
            return Ring == other.Ring && Segment == other.Segment;
        }

        public override int GetHashCode()
        {
            // Mixes both fields, so equal points always hash alike. For example, Ring 1 and
            // Segment 2 give 1 + 17*2 = 35.
            return Ring.GetHashCode() + 17 * Segment.GetHashCode();
        }
    }
}
