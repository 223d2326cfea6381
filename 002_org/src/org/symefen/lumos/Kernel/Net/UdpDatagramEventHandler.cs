namespace org.symefen.lumos.Kernel.Net {
    /// <summary>
    /// Event Handler delegation for received UDP datagr
    /// </summary>
    /// <param name="dgram"></param>
    public delegate void UdpDatagramEventHandler(UdpDatagram dgram);
}
