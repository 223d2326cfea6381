/*
 * Kinds of fade change; values jump from PAUSE at 4 to WAIT at 10.
 */
namespace org.symefen.lumos.Kernel.Messaging.Message {
    public enum EFadeChangeType {
        UNKNOWN = 0,
        FADE_IN = 1,
        FADE_OUT = 2,
        AUTOPREPARE = 3,
        PAUSE = 4,
        WAIT = 10,
        RELEASE = 11
    }
}
