using org.symefen.lumos.Kernel.Devices;
using System.Drawing;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// describes the main values for DevicePropertys (like Color, Zoom, Gobomode) and their modes (linear and halflinear)
    /// </summary>
    public interface ILumosValue {
        /// <summary>
        /// checks if the other value is equal to this contained base value
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        bool EqualsBaseValue(ILumosValue other);

        /// <summary>
        /// sets the base value of this given value.
        /// </summary>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        bool SetBaseValue(ILumosValue baseValue);

        /// <summary>
        /// Returns the sub-value of the specified sub-name if any.
        /// throws InvalidPropertyValueName if no such sub-name is known
        /// </summary>
        /// <param name="subName"></param>
        /// <returns></returns>
        object GetSubValue(string subName);

        /// <summary>
        /// Sets the sub-value of the specified sub-name if any and returns true.
        /// throws InvalidPropertyValueName if no such sub-name is known
        /// </summary>
        /// <param name="subName"></param>
        /// <returns></returns>
        bool SetSubValue(string subName, object value);

        /// <summary>
        /// Clones this sub-type for initialization purposes.
        /// </summary>
        /// <returns></returns>
        ILumosValue Clone();

        /// <summary>
        /// Create a new Object of this sub-type for initialization purposes.
        /// </summary>
        ILumosValue New();
    }
}
