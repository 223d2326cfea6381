/*
 * Base for audio managers: it declares the audio metadata list each subclass must supply and holds
 * shared string prefixes for sound file resources, each ending in a dot.
 */
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Audio
{
    public abstract class AbstractAudioManager : AbstractManagerAndService, IAudioManager
    {
        public static readonly string SOUND_FILE_WAVE_SMALL = "SoundFileRescourceProvider.SoundFileWaveSmall.";
        public static readonly string SOUND_FILE_WAVE_LARGE = "SoundFileRescourceProvider.SoundFileWaveLarge.";
        public static readonly string FFT = "SoundFileRescourceProvider.FFT.";
        public static readonly string WAVE = "SoundFileRescourceProvider.WAVE.";

        public abstract ReadOnlyCollection<AudioMetadata> AudioMetadata
        {
            get;
        }

        /// <summary>
        /// Returns null unless a subclass overrides it to report the state of its calculation
        /// thread.
        /// </summary>
        public virtual string CalculateThreadState
        {
            get
            {
                return null;
            }
        }
    }
}
