namespace org.symefen.lumos.Kernel.Net {
    /// <summary>
    /// Interface for listening to incoming network messages
    /// </summary>
    public interface INetListener {
        /// <summary>
        /// UDP-dgram in OSC format received
        /// </summary>
        /// <param name="dgram"></param>
        void UdpDatagramReceived(UdpDatagram dgram);
        /// <summary>
        /// UDP-dgram received that is not in OSC format
        /// </summary>
        /// <param name="bytes"></param>
        void UdpBytesReceived(byte[] bytes);
    }
}
