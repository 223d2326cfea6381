// Stand-in for DMX interface hardware (no DMX device can be had here): output ports keep the last
// values sent to them (readable as the hidden parameters "Out0", "Out1"), output port 0 is looped
// back to input port 2, a heartbeat is raised while the interface is enabled and the parameter
// "Heartbeat" is true, and RDM discovery finds the stand-in responders listed in the parameter
// "Responders" ("02B0:00000001,02B0:00000002").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using DMXLIB;

namespace LoopbackDMX
{
    public class LoopbackDMXInterface : AbstractDMXInterface, IRDMInterface
    {
        public const int LOOP_OUT = 0;
        public const int LOOP_IN = 2;
        public const int HEARTBEAT_MS = 200;

        private readonly Dictionary<int, byte[]> _out = new Dictionary<int, byte[]>();
        private readonly byte[] _in = new byte[LumosDMXConstants.UNIVERSE_SIZE];
        private readonly HashSet<int> _rdmPorts = new HashSet<int>();
        private readonly Timer _heartbeatTimer;
        private string _responders = string.Empty;
        private volatile bool _beating = true;

        public LoopbackDMXInterface(DMXInterfaceMetadata metadata)
            : base(metadata)
        {
            foreach (int port in metadata.OutputPorts)
            {
                _out[port] = new byte[LumosDMXConstants.UNIVERSE_SIZE];
            }
            _heartbeatTimer = new Timer(c =>
            {
                if (Enabled && _beating)
                {
                    OnHeartbeat();
                }
            }, null, HEARTBEAT_MS, HEARTBEAT_MS);
        }

        public override ESendMode SendMode => ESendMode.DELTA_PAKKAGE;

        public override EDMXInterfaceOptions Options => EDMXInterfaceOptions.HEARTBEAT;

        public override int HeartbeatMsInterval => HEARTBEAT_MS;

        protected override void SendDMXInternal(int port, int address, byte value)
        {
            SendDMXInternal(port, address, new[] { value });
        }

        protected override void SendDMXInternal(int port, int address, byte[] values)
        {
            lock (_out)
            {
                Array.Copy(values, 0, _out[port], address, values.Length);
                if (port != LOOP_OUT || !GetInputState(LOOP_IN))
                {
                    return;
                }
                Array.Copy(values, 0, _in, address, values.Length);
            }
            OnDMXInChanged(LOOP_IN, address, (byte[])values.Clone());
        }

        protected override byte[] GetDMXInternal(int port, int address, int count)
        {
            var ret = new byte[count];
            lock (_out)
            {
                Array.Copy(_in, address, ret, 0, count);
            }
            return ret;
        }

        protected override IEnumerable<DMXInterfaceParameter> ParametersInternal
        {
            get
            {
                yield return new DMXInterfaceParameter("Responders", typeof(string), EDMXInterfaceParameterType.PERSISTENT);
                yield return new DMXInterfaceParameter("Heartbeat", typeof(bool), EDMXInterfaceParameterType.NORMAL);
                yield return new DMXInterfaceParameter("ControllerUID", typeof(string),
                    EDMXInterfaceParameterType.READONLY | EDMXInterfaceParameterType.HIDDEN);
                foreach (int port in _out.Keys)
                {
                    yield return new DMXInterfaceParameter("Out" + port, typeof(byte[]),
                        EDMXInterfaceParameterType.READONLY | EDMXInterfaceParameterType.HIDDEN);
                }
            }
        }

        protected override object GetParameterInternal(string parameter)
        {
            switch (parameter)
            {
                case "Responders":
                    return _responders;
                case "Heartbeat":
                    return _beating;
                case "ControllerUID":
                    return ControllerUID.ToString();
            }
            int port;
            if (parameter.StartsWith("Out") && int.TryParse(parameter.Substring(3), out port) && _out.ContainsKey(port))
            {
                lock (_out)
                {
                    return (byte[])_out[port].Clone();
                }
            }
            return null;
        }

        protected override bool SetParameterInternal(string parameter, object value)
        {
            if (!TestParameterInternal(parameter, value))
            {
                return false;
            }
            if (parameter == "Responders")
            {
                _responders = (string)value ?? string.Empty;
                return true;
            }
            if (parameter == "Heartbeat")
            {
                _beating = (bool)value;
                return true;
            }
            return false;
        }

        protected override bool TestParameterInternal(string parameter, object value)
        {
            List<RDMUID> uids;
            switch (parameter)
            {
                case "Responders":
                    return value == null || (value is string && TryParseResponders((string)value, out uids));
                case "Heartbeat":
                    return value is bool;
            }
            return false;
        }

        public override void Dispose()
        {
            _heartbeatTimer.Dispose();
            base.Dispose();
        }

        #region RDM
        public RDMUID ControllerUID { get; set; }

        public bool HasRDM => true;

        public bool EnabledRDM { get; set; }

        public ICollection<RDMUID> PerformDiscovery(int port, bool full)
        {
            List<RDMUID> uids;
            if (!EnabledRDM || !GetPortRDMState(port) || !TryParseResponders(_responders, out uids))
            {
                return new List<RDMUID>();
            }
            return uids;
        }

        public void SetPortRDMState(int port, bool state)
        {
            lock (_rdmPorts)
            {
                if (state)
                {
                    _rdmPorts.Add(port);
                }
                else
                {
                    _rdmPorts.Remove(port);
                }
            }
        }

        public bool GetPortRDMState(int port)
        {
            lock (_rdmPorts)
            {
                return _rdmPorts.Contains(port);
            }
        }

        /// <summary>
        /// "MMMM:DDDDDDDD" in hex, separated by ','.
        /// </summary>
        private static bool TryParseResponders(string text, out List<RDMUID> uids)
        {
            uids = new List<RDMUID>();
            foreach (string item in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Trim().Split(':');
                ushort manufacturer;
                uint device;
                if (parts.Length != 2
                    || !ushort.TryParse(parts[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out manufacturer)
                    || !uint.TryParse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out device))
                {
                    return false;
                }
                uids.Add(new RDMUID(manufacturer, device));
            }
            return true;
        }
        #endregion
    }
}
