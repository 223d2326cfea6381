namespace org.symefen.lumos.Kernel.Net {
    public static class NetConstants {
        /// <summary>
        /// The UDP ports on which GUIs and kernels listen for each other's presence datagrams.
        /// </summary>
        public const int NETMANAGER_GUI_UDP_LISTEN_PORT = 17474;
        public const int NETMANAGER_KERNEL_UDP_LISTEN_PORT = 17475;
    }
}
