using System.Collections.Generic;

namespace DMXLIB
{
    /// <summary>
    /// Implemented by interfaces that speak RDM besides DMX. The host sets ControllerUID, the UID
    /// the interface uses as sender.
    /// </summary>
    public interface IRDMInterface
    {
        RDMUID ControllerUID { get; set; }

        /// <summary>
        /// Finds the responders on a port; full runs a new discovery instead of adding to the
        /// last one.
        /// </summary>
        ICollection<RDMUID> PerformDiscovery(int port, bool full);

        bool HasRDM { get; }

        bool EnabledRDM { get; set; }

        void SetPortRDMState(int port, bool state);

        bool GetPortRDMState(int port);
    }
}
