using System;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Net {
    /// <summary>
    /// What a kernel or GUI announces of itself on the network: a kind text ("LUMOS_SERVER",
    /// "LUMOS_GUI"), its system info and optional extra data. Sent with the BinaryFormatter.
    /// </summary>
    [Serializable]
    public class UdpDatagram {
        public readonly string Info;
        public readonly LumosSystemInfo SystemInfo;
        public readonly object Data;

        public UdpDatagram(string info, LumosSystemInfo systemInfo, object data = null) {
            Info = info;
            SystemInfo = systemInfo;
            Data = data;
        }

        public override string ToString() {
            return Info + ": " + SystemInfo;
        }
    }
}
