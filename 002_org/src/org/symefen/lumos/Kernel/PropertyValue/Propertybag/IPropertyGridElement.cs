using System.Collections.Generic;
using org.symefen.lumos.Kernel.PropertyType;

namespace org.symefen.lumos.Kernel.PropertyValue.Propertybag
{
    /// <summary>
    /// What the property grid shows of one element: its text, bounds, examples and enumeration.
    /// A null answer means the element does not say.
    /// </summary>
    public interface IPropertyGridElement
    {
        string Description { get; }
        bool HasFanning { get; }
        object UpperBound { get; }
        object LowerBound { get; }
        object[] ValueExamples { get; }
        int? DeviceCount { get; }
        bool? AllowZero { get; }
        bool? CanBeEmpty { get; }
        IEnumerable<IEnumObject> EnumValues { get; }
        bool? FixedEnumValues { get; }
    }
}
