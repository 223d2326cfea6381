/*
 * Project lifecycle states reported by IGUIProject.State; UNDEFINED is the zero default.
 */
namespace org.symefen.lumos.Kernel.Project {
    public enum EProjectState {
        UNDEFINED,
        LOADING,
        CLOSING,
        CLOSED,
        LOADED
    }
}
