/*
 * Records a device group and a chain of device property names, and requires both to be non-empty
 * when built.
 */
using System;
using System.Linq;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    [Serializable]
    public class AttachableState
    {
        public readonly string[] DeviceProperties;

        public readonly string DeviceGroup;

        public AttachableState(string[] deviceProperties, string deviceGroup)
        {
            if (string.IsNullOrEmpty(deviceGroup))
                throw new ArgumentNullException(nameof(deviceGroup));
            if (LumosLIB.Tools.LumosTools.Empty(deviceProperties))
                throw new ArgumentNullException(nameof(deviceProperties));

            // Stores the caller's array itself, so later edits to it show here.
            DeviceProperties = deviceProperties;
            DeviceGroup = deviceGroup;
        }

        public string RootDeviceProperty
        {
            get
            {
                // The last entry counts as the root; the constructor's Empty check stands before
                // this call.
                return DeviceProperties.Last();
            }
        }
    }
}
