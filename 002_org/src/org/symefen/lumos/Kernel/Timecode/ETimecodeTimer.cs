/*
 * Timer source for timecode: none, audio or input; NONE is the default.
 */
namespace org.symefen.lumos.Kernel.Timecode
{
    public enum ETimecodeTimer
    {
        NONE,
        AUDIO,
        INPUT,
    }
}
