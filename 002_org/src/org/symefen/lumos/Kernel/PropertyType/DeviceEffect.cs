using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// An effect of a device at Index on the effect wheel EffectwheelIndex; Type names the kind
    /// of effect.
    /// </summary>
    [Serializable]
    public class DeviceEffect : AbstractEnumItem {
        public DeviceEffect(string caption, int wheel, string type, int index) : base(caption, wheel, false, index) {
            Type = type;
        }

        public int EffectwheelIndex => Wheel;

        public string Type { get; }

        public string EffectImage { get; set; }

        public override bool Equals(object obj) {
            DeviceEffect other = obj as DeviceEffect;
            return other != null && other.Caption == Caption && other.Wheel == Wheel && other.Index == Index &&
                   other.Type == Type && other.EffectImage == EffectImage;
        }

        public override int GetHashCode() => (Caption ?? string.Empty).GetHashCode() + 17 * Wheel + 31 * Index;

        public override string ToString() => Caption;
    }
}
