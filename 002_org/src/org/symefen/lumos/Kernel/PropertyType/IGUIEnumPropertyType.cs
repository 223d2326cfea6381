using org.symefen.lumos.Kernel.Monitoring;
using org.symefen.lumos.Kernel.PropertyType;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.PropertyType
{
    /// <summary>
    /// Property whose value is chosen from EnumValues.
    /// </summary>
    public interface IGUIEnumPropertyType : IGUIPropertyType
    {
        /// <summary>
        /// Will return a readonly list of all possible enum values
        /// </summary>
        ReadOnlyCollection<IEnumObject> EnumValues { get; }

        /// <summary>
        /// Will return <c>true</c> if the enum supports images
        /// </summary>
        bool SupportsImageList { get; }

        /// <summary>
        /// If true, new enum values can not be added and old removed
        /// </summary>
        bool FixedEnumValues { get; }
    }
}
