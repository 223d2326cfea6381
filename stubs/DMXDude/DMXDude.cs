// Stand-in for org.symefen.DMXDude, the library of the network button panels ("DMXDudes"), which is not
// in this tree: the panel as a macro board and the receiver that discovers panels on a local address.
// No panel can be reached here, so a receiver discovers none.
using System;
using System.Collections.Generic;
using System.Net;
using OpenMacroBoard.SDK;

namespace org.symefen.DMXDude
{
    public class DMXDude : StandInBoard
    {
        public DMXDude(string id, int columns, int rows) : base(columns, rows)
        {
            ID = id;
        }

        public string ID { get; }
    }

    public class DMXDudeReceiver
    {
        private readonly List<DMXDude> discovered = new List<DMXDude>();

        public IEnumerable<DMXDude> DiscoveredDudes
        {
            get { lock (discovered) return discovered.ToArray(); }
        }

        public event EventHandler NewDudeDiscovered;

        public IPAddress Address { get; private set; }

        public void StartRecieverThread(IPAddress address)
        {
            Address = address;
        }

        public void StopReceive()
        {
            Address = null;
        }
    }
}
