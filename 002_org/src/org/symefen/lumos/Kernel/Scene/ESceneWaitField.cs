/*
 * Names which of the two wait fields IGUIScene.LastWaitField refers to.
 */
namespace org.symefen.lumos.Kernel.Scene {
    public enum ESceneWaitField {
        WAITTEXT = 0,
        MSTOWAIT = 1
    }
}
