/*
 * Playback actions: Play, Stop and Pause.
 */
namespace org.symefen.lumos.Kernel.Audio
{
    public enum EAudioAction
    {
        Play,
        Stop,
        Pause
    }
}
