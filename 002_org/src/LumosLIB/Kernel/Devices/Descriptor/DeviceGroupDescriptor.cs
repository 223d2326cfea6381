/*
 * Snapshot of a device group: the ID, name and device IDs are fixed when it is built, and
 * properties are added afterwards through AddProperty and exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LumosLIB.Kernel.Devices.Descriptor
{
    /// <summary>
    /// Snapshot of a device group: its ID, name, the IDs of its devices and its properties.
    /// </summary>
    [Serializable]
    public class DeviceGroupDescriptor
    {
        private readonly List<DevicePropertyDescriptor> properties = new List<DevicePropertyDescriptor>();

        public DeviceGroupDescriptor(string id, string name, IEnumerable<string> deviceIds)
        {
            ID = id;
            Name = name;
            // A null sequence gives an empty list; ToList copies the IDs, so later changes to the
            // caller's sequence don't show here.
            DeviceIDs = (deviceIds ?? Enumerable.Empty<string>()).ToList().AsReadOnly();
        }

        public string ID { get; private set; }
        public string Name { get; private set; }
        public IReadOnlyList<string> DeviceIDs { get; private set; }
        public IReadOnlyList<DevicePropertyDescriptor> Properties => properties;

        public void AddProperty(DevicePropertyDescriptor property)
        {
            if (property == null) throw new ArgumentNullException(nameof(property));
            properties.Add(property);
        }
    }
}
