/*
 * Plugin kinds, kernel or GUI, with UNKNOWN as the zero default.
 */
namespace org.symefen.lumos.Kernel.Plugin {
    public enum EPluginType {
        UNKNOWN = 0,
        KERNEL = 1,
        GUI = 2,
    }
}
