// Stand-in for DMX interface hardware and its driver plug-in (no DMX device can be had here):
// a factory that always lists one loopback interface, see LoopbackDMXInterface.
using System.Collections.Generic;
using DMXLIB;

namespace LoopbackDMX
{
    public class LoopbackDMXInterfaceFactory : AbstractDMXInterfaceFactory
    {
        public const string VENDOR_ID = "LOOPBACK";

        public LoopbackDMXInterfaceFactory()
        {
            var ports = new List<DMXPortMetadata>
            {
                DMXPortMetadata.GetOutputPort(0),
                DMXPortMetadata.GetOutputPort(1),
                DMXPortMetadata.GetInputPort(LoopbackDMXInterface.LOOP_IN)
            };
            var meta = new DMXInterfaceMetadata(VENDOR_ID, "LOOP", "0001", "Loopback", "Loopback DMX",
                "Output port 0 is looped back to input port 2", ports.AsReadOnly(), false);
            meta.HasRDM = true;
            Metadata.Add(meta);
        }

        public override string VendorID => VENDOR_ID;

        protected override IDMXInterface CreateInterfaceInternal(DMXInterfaceMetadata meta)
        {
            return new LoopbackDMXInterface(meta);
        }
    }
}
