using System;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.PropertyType;

namespace LumosLIB.Kernel.Devices.Descriptor
{
    /// <summary>
    /// Snapshot of a sub-property: a property descriptor that may be hidden, belongs to a category
    /// and has a place in the display order.
    /// </summary>
    [Serializable]
    public class DeviceSubPropertyDescriptor : DevicePropertyDescriptor
    {
        public DeviceSubPropertyDescriptor(string id, string name, string displayName, EPropertyType propertyType, object value, bool hidden, string category)
            : base(id, name, displayName, propertyType, value)
        {
            Hidden = hidden;
            Category = category;
        }

        public bool Hidden { get; private set; }
        public string Category { get; private set; }
        public int DisplaySortOrder { get; set; }
    }
}
