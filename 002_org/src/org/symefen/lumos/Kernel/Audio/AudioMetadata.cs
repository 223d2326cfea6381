/*
 * Extends stored file metadata with audio details (FFT path, wave path, a description and a
 * duration) and converts explicitly to an AudioFile.
 */
using System;
using org.symefen.lumos.Kernel.Resource;

namespace org.symefen.lumos.Kernel.Audio
{
    /// <summary>
    /// Class to represent Audio Metadata.
    /// </summary>
    [Serializable]
    public class AudioMetadata : LumosDataMetadata
    {
        public String FFTPath { get; set; }
        public String WAVEPath { get; set; }
        public String Details { get; set; }
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Keeps only the copied base fields, leaving the paths and details null and the duration
        /// zero.
        /// </summary>
        public AudioMetadata(LumosDataMetadata lumosDataMetadata) : this(lumosDataMetadata, null, null, null, TimeSpan.Zero)
        {
        }

        /// <summary>
        /// Name, change date and file size come from the given metadata, so passing null throws
        /// before any field is set.
        /// </summary>
        public AudioMetadata(LumosDataMetadata lumosDataMetadata, String fftPath, String wavePath, String details, TimeSpan duration) : base(lumosDataMetadata.Name, lumosDataMetadata.ChangeDate, lumosDataMetadata.FileSize)
        {
            this.FFTPath = fftPath;
            this.WAVEPath = wavePath;
            this.Details = details;
            this.Duration = duration;
        }

        public static explicit operator AudioFile(AudioMetadata i)
        {
            // A null metadata yields null; otherwise only Name carries over to the new AudioFile.
            return i != null ? new AudioFile(i.Name) : null;
        }
    }
}
