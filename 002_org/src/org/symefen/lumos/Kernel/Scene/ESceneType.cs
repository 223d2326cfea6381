/*
 * Kinds of scene returned by IGUIScene.Type; SCENE is zero.
 */
namespace org.symefen.lumos.Kernel.Scene {
    public enum ESceneType {
        SCENE = 0,
        PRESET_REFERENCE = 1,
        SCENELIST_REFERENCE = 2,
        ACTION = 3,
        AUDIO = 4
    }
}
