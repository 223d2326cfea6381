/*
 * Exposes a read-only collection of the AudioMetadata entries.
 */
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Audio
{
    public interface IAudioManager
    {
        ReadOnlyCollection<AudioMetadata> AudioMetadata { get; }
    }
}
