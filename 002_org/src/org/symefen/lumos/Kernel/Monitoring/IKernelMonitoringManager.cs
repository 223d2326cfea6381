/*
 * Extends the monitoring manager with a DMX values-per-second count.
 */
using System.Runtime.CompilerServices;


namespace org.symefen.lumos.Kernel.Monitoring
{
    public interface IKernelMonitoringManager : IMonitoringManager
    {
        int DMXValuesPerSecond { get; }
    }
}
