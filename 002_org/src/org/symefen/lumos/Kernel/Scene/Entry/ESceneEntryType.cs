/*
 * Scene entry kinds returned by IGUISceneEntry.Type: plain entry or preset reference.
 */
namespace org.symefen.lumos.Kernel.Scene.Entry {
    public enum ESceneEntryType {
        ENTRY = 0,
        PRESET_REFERENCE = 1
    }
}
