using System;

namespace LumosLIB.Kernel.Devices.Descriptor
{
    /// <summary>
    /// Snapshot of a device beam: its ID, name and number.
    /// </summary>
    [Serializable]
    public class DeviceBeamDescriptor
    {
        public DeviceBeamDescriptor(string id, string name, uint beamNumber)
        {
            ID = id;
            Name = name;
            BeamNumber = beamNumber;
        }

        public string ID { get; private set; }
        public string Name { get; private set; }
        public uint BeamNumber { get; private set; }
    }
}
