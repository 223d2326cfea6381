/*
 * Names the title kinds a monitoring slot can carry: none, value or backup.
 */
namespace org.symefen.lumos.Kernel.Monitoring
{
    public enum EMonitorSlotTitle
    {
        NONE = 0,
        VALUE = 1,
        BACKUP = 2
    }
}
