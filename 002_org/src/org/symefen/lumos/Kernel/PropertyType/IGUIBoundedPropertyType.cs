using org.symefen.lumos.Kernel.Monitoring;
using org.symefen.lumos.Kernel.PropertyType;


namespace org.symefen.lumos.Kernel.PropertyType
{
    /// <summary>
    /// Property with optional absolute and relative bounds. The bounds are only meaningful when
    /// CheckBounds is true.
    /// </summary>
    public interface IGUIBoundedPropertyType : IGUIPropertyType
    {
        /// <summary>
        /// Will return <c>true</c> if there is a lower and upper bound
        /// </summary>
        bool CheckBounds { get; }

        /// <summary>
        /// Will return the upper bound
        /// </summary>
        object UpperBound { get; }

        /// <summary>
        /// Will return the lower bound
        /// </summary>
        object LowerBound { get; }

        /// <summary>
        /// Will return the relative upper bound
        /// </summary>
        object RelativeUpperBound { get; }

        /// <summary>
        /// Will return the relative lower bound
        /// </summary>
        object RelativeLowerBound { get; }
    }
}
