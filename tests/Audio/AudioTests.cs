/*
 * Stores a generated WAV and a generated MP3 as sound resources inside a KernelRun, then reads
 * AudioManager.AudioMetadata and checks each entry's size, duration and tag details, and that its
 * wave and FFT files exist on disk. Wav and Mp3 build their files byte by byte, so no audio files
 * are needed.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using org.symefen.lumos.Kernel.Audio;
using org.symefen.lumos.Kernel.Resource;
using Xunit;

namespace Kernel.Tests.Audio
{
    public class AudioTests
    {
        /// <summary>
        /// Half a second of a 440 Hz tone, 16-bit mono PCM at 44.1 kHz.
        /// </summary>
        private static byte[] Wav()
        {
            // n = 22050 samples, which is half a second at 44100 Hz; at 2 bytes per sample the
            // data chunk is 44100 bytes.
            const int rate = 44100, n = rate / 2;
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms))
            {
                // The RIFF size is the 36 header bytes after this field plus the data: 36 + 44100
                // = 44136.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + n * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(n * 2);
                for (int i = 0; i < n; i++)
                    w.Write((short)(Math.Sin(2 * Math.PI * 440 * i / rate) * 10000));
                w.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// About half a second of silence: MPEG-1 layer III frames (128 kbit/s, 44.1 kHz, mono) with
        /// empty main data, then an ID3v1 tag with a title.
        /// </summary>
        private static byte[] Mp3()
        {
            // Each frame is 4 header bytes plus 413, which is 417 bytes, the floor of 144 * 128000
            // / 44100. Twenty frames of 1152 samples come to about 0.52 s.
            var data = Enumerable.Range(0, 20).SelectMany(_ => new byte[] { 0xFF, 0xFB, 0x90, 0xC0 }.Concat(new byte[413]));
            // 3 + 30 + 94 + 1 gives the 128 bytes of an ID3v1 tag.
            var tag = Encoding.ASCII.GetBytes("TAG").Concat(Encoding.ASCII.GetBytes("Silence".PadRight(30, '\0'))).Concat(new byte[94]).Concat(new byte[] { 255 });
            return data.Concat(tag).ToArray();
        }

        [Fact]
        public void SoundResourcesAreListedWithMetadataAndTheirWaveAndFftFiles()
        {
            using (new KernelRun())
            {
                var rm = ResourceManager.getInstance();
                Assert.True(rm.saveResource(EResourceDataType.SOUND, "tone.wav", Wav()));
                Assert.True(rm.saveResource(EResourceDataType.SOUND, "silence.mp3", Mp3()));

                var all = AudioManager.getInstance().AudioMetadata;
                var wav = all.Single(c => c.Name == "tone.wav");
                var mp3 = all.Single(c => c.Name == "silence.mp3");
                // FileSize is the whole file, 44144 bytes for this WAV.
                Assert.Equal(Wav().Length, wav.FileSize);
                Assert.Equal(0.5, wav.Duration.TotalSeconds, 2);
                // The range leaves room for whole-frame rounding: 0.52 s here.
                Assert.InRange(mp3.Duration.TotalSeconds, 0.4, 0.6);
                Assert.Contains("Silence", mp3.Details);
                foreach (var meta in new[] { wav, mp3 })
                {
                    Assert.True(File.Exists(meta.WAVEPath), meta.Name + " WAVE");
                    Assert.True(File.Exists(meta.FFTPath), meta.Name + " FFT");
                }
                Assert.Equal("tone.wav", ((AudioFile)wav).Name);
            }
        }
    }
}
