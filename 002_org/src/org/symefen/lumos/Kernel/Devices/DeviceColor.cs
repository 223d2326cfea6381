using System;
using System.Drawing;

namespace org.symefen.lumos.Kernel.Devices {
    /// <summary>
    /// A colour of a device, optionally named by a vendor's colour number (e.g. a filter).
    /// </summary>
    [Serializable]
    public class DeviceColor {
        public Color Color { get; }
        public string Vendor { get; }
        public string Number { get; }

        public DeviceColor(Color color, string vendor, string number) {
            Color = color;
            Vendor = vendor;
            Number = number;
        }

        public override bool Equals(object obj) {
            DeviceColor other = obj as DeviceColor;
            return other != null && other.Color.ToArgb() == Color.ToArgb() && other.Vendor == Vendor && other.Number == Number;
        }

        public override int GetHashCode() => Color.ToArgb();
    }
}
