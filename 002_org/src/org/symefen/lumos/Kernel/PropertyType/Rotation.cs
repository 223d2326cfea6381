using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A rotation: its speed and the kind of rotation (Type).
    /// </summary>
    [Serializable]
    public class Rotation {
        public double Speed { get; set; }
        public EnumString Type { get; set; }

        public override bool Equals(object obj) {
            Rotation other = obj as Rotation;
            return other != null && other.Speed == Speed && Equals(other.Type, Type);
        }

        public override int GetHashCode() => Speed.GetHashCode();
    }
}
