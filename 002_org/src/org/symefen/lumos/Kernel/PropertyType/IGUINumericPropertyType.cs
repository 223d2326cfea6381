using org.symefen.lumos.Kernel.Monitoring;
using org.symefen.lumos.Kernel.PropertyType;

namespace org.symefen.lumos.Kernel.PropertyType
{
    /// <summary>
    /// Numeric property that adds a double view of its value and explicit minimum and maximum
    /// limits.
    /// </summary>
    public interface IGUINumericPropertyType : IGUIBoundedPropertyType
    {
        /// <summary>
        /// Will return the maximum value
        /// </summary>
        double MAX { get; }

        /// <summary>
        /// Will return the minimum value
        /// </summary>
        double MIN { get; }

        /// <summary>
        /// Will return the property value as a double
        /// </summary>
        double DoubleValue { get; }

        /// <summary>
        /// Will return true if zero is a valid value
        /// </summary>
        bool AllowZero { get; }

        /// <summary>
        /// If true, this property type is enabled and can be changed
        /// </summary>
        bool IsNumericEnabled { get; }
    }
}
