/*
 * Result codes of enabling an interface or port; UNKNOWN is zero.
 */
namespace org.symefen.lumos.Kernel.Plugin {
    public enum EEnableResult {
        UNKNOWN = 0,
        OK = 1,
        ERROR = 2,
        CONFIG_ERROR = 3,
        TIMEOUT = 4
    }
}
