/*
 * Lists the roles a graph node can play.
 */
namespace org.symefen.lumos.Kernel.Input.v2 {
    public enum ENodeType {
        INPUT,
        OUTPUT,
        WORKER,
    }
}
