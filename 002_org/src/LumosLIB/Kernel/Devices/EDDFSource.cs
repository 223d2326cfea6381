namespace LumosLIB.Kernel.Devices
{
    /// <summary>
    /// Where a device definition file came from.
    /// </summary>
    public enum EDDFSource
    {
        UNKNOWN
    }
}
