using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A number value of a property; MinValue is null while no number is set.
    /// </summary>
    [Serializable]
    public class LumosDouble {
        public double? MinValue { get; set; }

        public LumosDouble() {
        }

        public static explicit operator LumosDouble(double d) => new LumosDouble { MinValue = d };
    }
}
