/*
 * An immutable record that places a device in a rectangular matrix region with a patch type,
 * compared and hashed by all three fields.
 */
using System;
using System.Drawing;

namespace org.symefen.lumos.Kernel.Devices
{
    /// <summary>
    /// Defines a patch of a device in a Matrix
    /// </summary>
    [Serializable]
    public sealed class MatrixPatch : IEquatable<MatrixPatch>
    {

        public readonly Rectangle Region;
        public readonly String DeviceID;
        public readonly EPatchType Type;

        public MatrixPatch(Rectangle region, String id, EPatchType type)
        {
            // An empty ID is rejected as well as a null one, both with ArgumentNullException.
            if (String.IsNullOrEmpty(id))
                throw new ArgumentNullException("id");
            Region = region;
            DeviceID = id;
            Type = type;
        }

        /// <summary>
        /// The column becomes X and the row becomes Y of a 1x1 cell of COLOR type; row 2, column 5
        /// gives X 5, Y 2.
        /// </summary>
        public MatrixPatch(int row, int col, string id) : this(new Rectangle(col, row, 1, 1), id, EPatchType.COLOR)
        {
        }

        public MatrixPatch clone()
        {
            return new MatrixPatch(Region, DeviceID, Type);
        }

        public override bool Equals(Object obj)
        {
            if (obj is MatrixPatch) return Equals((MatrixPatch)obj); else return false;
        }

        public override int GetHashCode()
        {
            // Combines the same three fields that Equals checks, so equal patches get equal
            // hashes.
            return Region.GetHashCode() + 17 * DeviceID.GetHashCode() + 31 * Type.GetHashCode();
        }

        public override string ToString()
        {
            // Type is left out of the text, so patches that differ only in type print the same.
            return string.Format("X: {0}, Y: {1}, W: {2}, H: {3}, ID: {4}", Region.X, Region.Y, Region.Width, Region.Height, DeviceID);
        }

        public bool Equals(MatrixPatch other)
        {
            if (other == null) return false; else return
                object.Equals(Region, other.Region) && object.Equals(DeviceID, other.DeviceID) && Type == other.Type;
        }
    }
}
