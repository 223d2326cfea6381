/*
 * Feeds audio built in memory, a WAV tone and a tiny MP3, to the AudioTools extensions. It checks
 * the wave-overview and FFT files they write and the tag text they read. xUnit makes a new
 * instance for every test, so each test gets its own temp folder, created in the constructor and
 * deleted in Dispose. The output of one test therefore never reaches another.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using LumosLIB.Tools;
using NAudio.Wave;
using Xunit;

namespace Kernel.Tests.Tools
{
    /// <summary>
    /// The audio files are made here: a WAV with a 440 Hz tone and an MP3 of hand-made MPEG-1 Layer
    /// III frames (one spectral line, about 785 Hz) carrying an ID3v1 tag.
    /// </summary>
    public class AudioToolsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "audiotools-" + Guid.NewGuid().ToString("N"));

        public AudioToolsTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static byte[] MakeWav()
        {
            var ms = new MemoryStream();
            using (var w = new WaveFileWriter(ms, new WaveFormat(44100, 16, 2)))
            {
                for (int i = 0; i < 44100; i++)
                {
                    // One second of a 440 Hz sine at 0.8 of full scale, in 44100 frames. The same
                    // value goes to both channels, so left and right are equal.
                    short s = (short)(Math.Sin(2 * Math.PI * 440 * i / 44100) * 0.8 * short.MaxValue);
                    w.WriteSample(s / 32768f);
                    w.WriteSample(s / 32768f);
                }
            }
            return ms.ToArray();
        }

        /// <summary>
        /// 40 frames (MPEG-1 Layer III, 128 kbit/s, 44.1 kHz, mono, no CRC). Each granule holds no
        /// scale factors and, in the count1 region, five zero quadruples ("1") and the quadruple
        /// 1,0,0,0 ("0111", sign bit 0): spectral line 20 only. Then an ID3v1 tag.
        /// </summary>
        internal static byte[] MakeMp3(string title, string artist)
        {
            var ms = new MemoryStream();
            for (int f = 0; f < 40; f++)
            {
                // The frame size is 144 × bitrate / sample rate with integer division: 18432000 /
                // 44100 gives 417 bytes, an unpadded frame. Bytes past the side info and main data
                // stay zero.
                var frame = new byte[144 * 128000 / 44100];
                frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0xC0;
                // Bit cursor that starts after the 4-byte header. The lambda writes the low n bits
                // of v, most significant first, and only ever sets bits, so writing 0 just moves
                // the cursor over a zero-filled field.
                int pos = 32;
                Action<int, int> bits = (v, n) =>
                {
                    for (int i = n - 1; i >= 0; i--, pos++)
                        if (((v >> i) & 1) != 0) frame[pos >> 3] |= (byte)(0x80 >> (pos & 7));
                };
                // With main_data_begin at 0, the main data starts right after this frame's side
                // info, so no frame borrows data from earlier frames.
                bits(0, 9 + 5 + 4); // main_data_begin, private bits, scfsi
                for (int gr = 0; gr < 2; gr++)
                {
                    // 10 bits: the five 1-bit zero quadruples, then the 4-bit code and the sign
                    // bit written below.
                    bits(10, 12); // part2_3_length
                    bits(0, 9); // big_values
                    bits(200, 8); // global_gain
                    // The side info comes to 18 bits plus 2 × 59 granule bits, which is 136 bits:
                    // the 17 bytes of mono MPEG-1 side info.
                    bits(0, 4 + 1 + 15 + 4 + 3 + 3); // scalefac_compress ... count1table_select
                }
                for (int gr = 0; gr < 2; gr++)
                {
                    bits(0x1F, 5);
                    bits(0x7, 4);
                    bits(0, 1);
                }
                ms.Write(frame, 0, frame.Length);
            }
            var tag = new byte[128];
            Encoding.ASCII.GetBytes("TAG").CopyTo(tag, 0);
            // ID3v1 puts the 30-byte title at offset 3, the artist at 33 and the year at 93. A
            // title longer than 30 ASCII bytes would run into the artist field.
            Encoding.ASCII.GetBytes(title).CopyTo(tag, 3);
            Encoding.ASCII.GetBytes(artist).CopyTo(tag, 33);
            Encoding.ASCII.GetBytes("2026").CopyTo(tag, 93);
            tag[127] = 255;
            ms.Write(tag, 0, tag.Length);
            return ms.ToArray();
        }

        [Fact]
        public void WavGivesWaveAndFftFiles()
        {
            byte[] wav = MakeWav();
            using (var wave = new AudioTools.WAVEReader(wav.GetWAVE(".wav", dir)))
            {
                Assert.Equal(44100f, wave.Informations.SampleRate);
                // BinSize is the FFT frequency resolution: the sample rate divided by the FFT
                // length N.
                Assert.Equal(44100f / FastFourierTransform.N, wave.Informations.BinSize);
                Assert.Equal(2, wave.Informations.Channels);
                Assert.Equal(1838, wave.Bins);
                var bins = Enumerable.Range(0, wave.Bins).Select(wave.ReadBin).ToList();
                // Left must never exceed Right in any bin. Across all bins the values must also go
                // below 0.15 and above 0.85, which the 0.8-amplitude tone has to reach.
                Assert.All(bins, p => Assert.True(p.Left <= p.Right));
                Assert.True(bins.Min(p => p.Left) < 0.15 && bins.Max(p => p.Right) > 0.85);
            }
            using (var fft = new AudioTools.FFTReader(wav.GetFFT(".wav", dir)))
            {
                Assert.Equal(44100f / FastFourierTransform.N, fft.Informations.BinSize);
                Assert.True(fft.Bins > 0);
                float[] spectrum = fft.ReadBin(0);
                Assert.Equal(FastFourierTransform.N / 2, spectrum.Length);
                int peak = Array.IndexOf(spectrum, spectrum.Max());
                // The index of the strongest spectral line, times BinSize, gives a frequency in Hz
                // that must lie near the 440 Hz tone.
                Assert.InRange(peak * fft.Informations.BinSize, 380, 480);
            }
        }

        [Fact]
        public void Mp3GivesWaveAndFftFiles()
        {
            byte[] mp3 = MakeMp3("Test Title", "Test Artist");
            using (var wave = new AudioTools.WAVEReader(mp3.GetWAVE(".mp3", Path.Combine(dir, "WAVE"))))
            {
                Assert.Equal(44100f, wave.Informations.SampleRate);
                Assert.Equal(44100f / FastFourierTransform.N, wave.Informations.BinSize);
                // 40 frames of 1152 samples give 46080 decoded samples, which must be enough for
                // more than 900 bins.
                Assert.True(wave.Bins > 900);
                var p = wave.ReadBin(wave.Bins / 2);
                Assert.True(p.Left < 0.5 && p.Right > 0.5);
                // the decoded float samples (peak about 0.19) are read as 16-bit PCM, not as raw bytes
                Assert.All(Enumerable.Range(0, wave.Bins).Select(wave.ReadBin), b => Assert.True(b.Left > 0.35 && b.Right < 0.65));
            }
            using (var fft = new AudioTools.FFTReader(mp3.GetFFT(".mp3", Path.Combine(dir, "FFT"))))
            {
                Assert.Equal(44100f, fft.Informations.SampleRate);
                Assert.Equal(44100f / FastFourierTransform.N, fft.Informations.BinSize);
                Assert.True(fft.Bins > 0);
                float[] spectrum = fft.ReadBin(fft.Bins / 2);
                int peak = Array.IndexOf(spectrum, spectrum.Max());
                Assert.InRange(peak * fft.Informations.BinSize, 700, 870);
            }
            // the folders are made, and the temporary WAV is gone
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "WAVE")));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "FFT")));
        }

        [Fact]
        public void TagsOfAnMp3AreRead()
        {
            string path = Path.Combine(dir, "song.mp3");
            File.WriteAllBytes(path, MakeMp3("Test Title", "Test Artist"));
            // GetDetails on a file path reads its tags; the labels are matched exactly as that
            // code writes them.
            string details = path.GetDetails();
            Assert.Contains("Titel: Test Title", details);
            Assert.Contains("Artist: Test Artist", details);
            Assert.Contains("Year: 2026", details);
            using (var untaggedWav = new MemoryStream(MakeWav()))
                Assert.Equal("", untaggedWav.GetDetails(".wav"));
        }
    }
}
