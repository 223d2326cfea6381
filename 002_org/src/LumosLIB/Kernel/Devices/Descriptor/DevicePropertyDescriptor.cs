using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.PropertyType;

namespace LumosLIB.Kernel.Devices.Descriptor
{
    /// <summary>
    /// Snapshot of a device property: its names, property type, value at the time of the snapshot,
    /// type descriptor, beam and sub-properties (in the order they were added).
    /// </summary>
    [Serializable]
    public class DevicePropertyDescriptor
    {
        private readonly List<DeviceSubPropertyDescriptor> subProperties = new List<DeviceSubPropertyDescriptor>();

        public DevicePropertyDescriptor(string id, string name, string displayName, EPropertyType propertyType, object value)
        {
            ID = id;
            Name = name;
            DisplayName = displayName;
            PropertyType = propertyType;
            Value = value;
        }

        public string ID { get; private set; }
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public EPropertyType PropertyType { get; private set; }
        public object Value { get; private set; }
        public PropertyTypeDescriptor Type { get; set; }
        public DeviceBeamDescriptor ParentBeam { get; set; }

        public IReadOnlyList<DeviceSubPropertyDescriptor> SubProperties => subProperties;

        public void AddSubProperty(DeviceSubPropertyDescriptor subProperty)
        {
            if (subProperty == null) throw new ArgumentNullException(nameof(subProperty));
            subProperties.Add(subProperty);
        }
    }
}
