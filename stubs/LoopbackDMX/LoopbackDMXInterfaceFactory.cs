// Stand-in for DMX interface hardware and its driver plug-in (no DMX device can be had here):
// a factory that lists a loopback interface "LOOPBACK#0001" and a generic one "LOOPBACK#GEN"
// (several instances), see LoopbackDMXInterface. Connected = false plays an unplugged device:
// the factory then lists nothing.
using System.Collections.Generic;
using System.Linq;
using DMXLIB;

namespace LoopbackDMX
{
    public class LoopbackDMXInterfaceFactory : AbstractDMXInterfaceFactory
    {
        public const string VENDOR_ID = "LOOPBACK";

        public static volatile bool Connected = true;

        public LoopbackDMXInterfaceFactory()
        {
            var ports = new List<DMXPortMetadata>
            {
                DMXPortMetadata.GetOutputPort(0),
                DMXPortMetadata.GetOutputPort(1),
                DMXPortMetadata.GetInputPort(LoopbackDMXInterface.LOOP_IN)
            }.AsReadOnly();
            Metadata.Add(new DMXInterfaceMetadata(VENDOR_ID, "LOOP", "0001", "Loopback", "Loopback DMX",
                "Output port 0 is looped back to input port 2", ports, false) { HasRDM = true });
            Metadata.Add(new DMXInterfaceMetadata(VENDOR_ID, "LOOP", "GEN", "Loopback", "Loopback DMX (generic)",
                "Output port 0 is looped back to input port 2", ports, false, true) { HasRDM = true });
        }

        public override string VendorID => VENDOR_ID;

        /// <summary>
        /// New copies on each call, as the host numbers the generic instances in the metadata.
        /// </summary>
        public override IEnumerable<DMXInterfaceMetadata> Interfaces
        {
            get { return Connected ? Metadata.Select(c => c.Clone(false)).ToList() : new List<DMXInterfaceMetadata>(); }
        }

        protected override IDMXInterface CreateInterfaceInternal(DMXInterfaceMetadata meta)
        {
            return new LoopbackDMXInterface(meta);
        }
    }
}
