using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// The value of one colour channel and whether it is set or still fading.
    /// </summary>
    [Serializable]
    public class ColorChannelValue {
        public double Value { get; }
        public EColorChannelStatus Status { get; }

        public ColorChannelValue(double value, EColorChannelStatus status) {
            Value = value;
            Status = status;
        }

        public override bool Equals(object obj) {
            ColorChannelValue other = obj as ColorChannelValue;
            return other != null && other.Value == Value && other.Status == Status;
        }

        public override int GetHashCode() => Value.GetHashCode() + 17 * (int)Status;
    }
}
