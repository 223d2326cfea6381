/*
 * Converts WAV or MP3 audio into two binary cache files for visualization and reads them back. One
 * file holds a min/max amplitude envelope and the other a sequence of FFT spectra. Both writers
 * put the same header first: each ChannelInformations field name as raw UTF-8 bytes, then its
 * binary value, then N. AudioTempReader skips each name by its byte length and reads the values,
 * so writer and reader must keep the same field order. MP3 input is first decoded to a temporary
 * WAV and then goes through the WAV path. The class also holds a threshold compressor and decibel
 * weighting helpers for the Z, A, B, C and D curves.
 */
using LumosLIB.Kernel.Log;

using NAudio.Wave;
using NAudio.Wave.SampleProviders;

using System;
using System.IO;
using System.Linq;
using System.Threading;
using static LumosLIB.Tools.FastFourierTransform;

namespace LumosLIB.Tools
{
  /// <summary>
  /// Static extension helpers. Each GetWAVE and GetFFT overload returns the path of the file it
  /// wrote; the byte[] entry points return null instead of throwing.
  /// </summary>
  public static class AudioTools
  {
    /// <summary>
    /// Band limits in Hz, where neighboring bands share their boundary value. HIGH_FREQUENCIE_UPPER
    /// also sets the decimation level in GetFFT.
    /// </summary>
    public const int LOW_FREQUENCIE_LOWER = 0;
    public const int LOW_FREQUENCIE_UPPER = 150;
    public const int MID_FREQUENCIE_LOWER = 150;
    public const int MID_FREQUENCIE_UPPER = 2000;
    public const int HIGH_FREQUENCIE_LOWER = 2000;
    public const int HIGH_FREQUENCIE_UPPER = 24000;

    private static readonly ILumosLog log = LumosLogger.getInstance(typeof(AudioTools));

    #region Helpers for Exception Free

    /// <summary>
    /// Nicht Threadsave!  Erstellt für jede Ausführung ein WaveFileReader!
    /// Wird die WAVE/WAVformatted-Datei dieses Funktions in einem Thread mit HIGH PRIORITY ausgeführt, 
    /// ist während Ausführung das visualisieren wegen zu hohem Prozessorlast nicht möglich.
    /// </summary>
    /// <param name="buffer">Das Audio Stream als Byte</param>
    /// <param name="extention">das Dateiformat vom Stream</param>
    /// <returns></returns>
    public static String GetWAVE(this Byte[] buffer, string extention = ".wav", string savePath = "", CIDelegate onGetChannelInformations = null, IProgress<double> progress = null)
    {
      // Any exception from decoding or writing is logged and turns into a null result. The finally
      // blocks until queued finalizers have run, on success and failure alike.
      try
      {
        // The extension is compared lower-cased, so ".MP3" takes the MP3 branch. A null or any
        // other extension matches no case and falls through to return null.
        switch (extention?.ToLowerInvariant())
        {
          case ".wav":
            {
              using (var reader = new WaveFileReader(buffer.ToMS()))
              {
                return GetWAVE(reader, savePath, onGetChannelInformations, progress);
              }
            }

          case ".mp3":
            {
              // MP3 frames are decoded by NLayer's managed decompressor; the MP3 overload then
              // writes a temporary WAV and reruns the WAV path.
              using (var reader = new Mp3FileReader(buffer.ToMS(), wf => new NLayer.NAudioSupport.Mp3FrameDecompressor(wf)))
              {
                return GetWAVE(reader, savePath, onGetChannelInformations, progress);
              }
            }
        }
      }
      catch (Exception exc)
      {
        log.Error($"Error in {nameof(GetWAVE)}", exc);
      }
      finally
      {
        GC.WaitForPendingFinalizers();
      }
      return null;
    }

    public static string GetWAVE(this WaveFileReader reader, string savePath = "", CIDelegate onGetChannelInformations = null, IProgress<double> progress = null) 
    {
      // A new GUID name per call keeps repeated runs from overwriting each other's output. An
      // empty savePath writes into a "WAVE" folder relative to the current directory.
      var fileName = Guid.NewGuid().ToString() + ".wave";
      var wavePath = string.IsNullOrEmpty(savePath) ? "WAVE" : savePath;
      var path = System.IO.Path.Combine(wavePath, fileName);

      if (!Directory.Exists(wavePath))
        Directory.CreateDirectory(wavePath);

      // FileShare.Read | Delete lets other code open or delete the file while it is still being
      // written.
      using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read | FileShare.Delete))
      {
        // Here channelStream only fills the ChannelInformations header; the samples below are read
        // from reader itself.
        using (WaveChannel32 channelStream = new WaveChannel32(reader))
        {
          ChannelInformations channelInformations = new ChannelInformations();
          channelInformations.Duration = channelStream.TotalTime;
          channelInformations.Channels = channelStream.WaveFormat.Channels;
          // MaxFrequencie is half the sample rate (44100 → 22050 Hz), and BinSize is SampleRate /
          // N (44100 / 1024 ≈ 43 Hz when N is 1024).
          channelInformations.MaxFrequencie = channelStream.WaveFormat.SampleRate / 2f;
          channelInformations.SampleRate = channelStream.WaveFormat.SampleRate;
          channelInformations.BinSize = (channelInformations.SampleRate / (FastFourierTransform.N));

          // leaveOpen is true, so disposing the writer flushes the header but keeps fileStream
          // open for the data blocks. Names are written as raw bytes with no length prefix, and
          // AudioTempReader skips them by their byte length, so names and order must match on both
          // sides.
          using (BinaryWriter writer = new BinaryWriter(fileStream, System.Text.Encoding.UTF8, true))
          {
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.Duration)));
            writer.Write(channelInformations.Duration.Ticks);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.Channels)));
            writer.Write(channelInformations.Channels);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.MaxFrequencie)));
            writer.Write(channelInformations.MaxFrequencie);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.SampleRate)));
            writer.Write(channelInformations.SampleRate);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.BinSize)));
            writer.Write(channelInformations.BinSize);
            writer.Write(System.Text.Encoding.UTF8.GetBytes("N"));
            writer.Write(FastFourierTransform.N);
          }

          // The callback fires once, after the header is written and before any sample data.
          onGetChannelInformations?.Invoke(channelInformations);

          // 32-bit float audio (an MP3 decoded by NLayer) is read as 16-bit PCM like the rest.
          WaveStream source = reader.WaveFormat.Encoding == WaveFormatEncoding.IeeeFloat ? (WaveStream)new Wave32To16Stream(reader) : reader;
          // Each block covers 24 frames. For example, 16-bit stereo gives 2 bytes × 2 channels = 4
          // bytes per frame and a 96-byte buffer.
          int framesPerBlock = 24;
          int bytesPerFrame = source.WaveFormat.BitsPerSample / 8 * (channelInformations.Channels);
          byte[] buffer = new byte[framesPerBlock * bytesPerFrame];
          double progressed = 0;

          while (true)
          {
            // Reset per block so each written pair describes only this block.
            Int16 iMin = Int16.MaxValue;
            Int16 iMax = Int16.MinValue;
            int bytesRead = source.Read(buffer, 0, buffer.Length);

            // End of stream ends the loop. An empty source leaves a header-only file, for which
            // WAVEReader.Bins is 0.
            if (bytesRead == 0)
            {
              break;
            }
            // Steps 2 bytes at a time and treats every channel's sample alike, so min and max span
            // all channels of the block.
            for (int i = 0; i < bytesRead; i += 2)
            {
              Int16 value = BitConverter.ToInt16(buffer, i);
              if (value < iMin) iMin = value;
              if (value > iMax) iMax = value;
            }
            // Shifts by 32768 and divides by 65535: -32768 → 0, 0 → about 0.50001, 32767 → 1.
            float minAsPercant = (iMin - Int16.MinValue) / (Single)ushort.MaxValue; // convert Int16 to normalized float 0 to 1
            float maxAsPercant = (iMax - Int16.MinValue) / (Single)ushort.MaxValue; // convert Int16 to normalized float 0 to 1

            // Each block writes 8 bytes, max before min. WAVEReader.ReadBin relies on that order
            // and on BinSize being two floats.
            byte[] max = BitConverter.GetBytes(maxAsPercant); // convert value to bytes
            fileStream.Write(max, 0, max.Length); // write bytes to file
            byte[] min = BitConverter.GetBytes(minAsPercant); // convert value to bytes
            fileStream.Write(min, 0, min.Length); // write bytes to file
            progressed += bytesRead;
            // Progress is bytes consumed over the source length, so it reaches 1.0 at the last
            // full read.
            progress?.Report(progressed / source.Length);
          }
        }
      }
      GC.WaitForPendingFinalizers();
      return path;
    }

    public static string GetWAVE(this Mp3FileReader reader, string savePath = "", CIDelegate onGetChannelInformations = null, IProgress<double> progress = null)
    {
      // The temporary WAV goes into savePath itself, or the current directory when savePath is
      // empty. The result goes to the folder chosen by the WAV overload.
      var fileName = Guid.NewGuid().ToString() + "To.wav";
      var path = System.IO.Path.Combine(savePath, fileName);
      // The finally runs after the using has disposed reader2, so the temporary file is closed
      // before it is deleted, whether or not the WAV pass threw.
      try
      {
        ConvertMP3ToWAV(path, reader);
        using (var reader2 = new WaveFileReader(path))
        {

          return GetWAVE(reader2, savePath, onGetChannelInformations, progress);
        }
      }
      finally
      {
        if (File.Exists(path))
          File.Delete(path);
      }
    }

    /// <summary>
    /// Nicht Threadsave!  Erstellt für jede Ausführung ein WaveFileReader!
    /// Wird die WAVE/WAVformatted-Datei dieses Funktions in einem Thread mit HIGH PRIORITY ausgeführt, 
    /// ist während Ausführung das visualisieren wegen zu hoher Prozessorlast nicht möglich. 
    /// </summary>
    /// <param name="buffer">Buffer muss serialisierte WAVE/WAVformatted sein</param>
    /// <param name="extention">das dateiformat</param>
    /// <returns></returns>
    public static String GetFFT(this Byte[] buffer, string extention = ".wav", string savePath = "", CIDelegate onGetChannelInformations = null, IProgress<double> progress = null)
    {
      // Same dispatch and handling as the byte[] GetWAVE: an unknown extension and an exception
      // both yield null.
      try
      {
        switch (extention?.ToLowerInvariant())
        {
          case ".wav":
            {
              using (var reader = new WaveFileReader(buffer.ToMS()))
              {

                return reader.GetFFT(savePath, onGetChannelInformations, progress);
              }
            }

          case ".mp3":
            {
              using (var reader = new Mp3FileReader(buffer.ToMS(), wf => new NLayer.NAudioSupport.Mp3FrameDecompressor(wf)))
              {
                return reader.GetFFT(savePath, onGetChannelInformations, progress);
              }
            }
        }
      }
      catch (Exception exc)
      {
        log.Error($"Error in {nameof(GetFFT)}", exc);
      }
      finally
      {
        GC.WaitForPendingFinalizers();
      }
      return null;
    }

    public static string GetFFT(this WaveFileReader reader, string savePath = "", CIDelegate onGetChannelInformations = null,IProgress<double> progress = null)
    {
      // Output goes to a GUID-named file in savePath, or in an "FFT" folder when savePath is
      // empty. The header below is the same one GetWAVE writes.
      var fileName = Guid.NewGuid().ToString() + ".fft";
      var fftPath = string.IsNullOrEmpty(savePath) ? "FFT" : savePath;
      var path = System.IO.Path.Combine(fftPath, fileName);

      if (!Directory.Exists(fftPath))
        Directory.CreateDirectory(fftPath);

      using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read | FileShare.Delete))
      {
        using (WaveChannel32 channelStream = new WaveChannel32(reader))
        {
          ChannelInformations channelInformations = new ChannelInformations();
          channelInformations.Duration = channelStream.TotalTime;
          channelInformations.Channels = channelStream.WaveFormat.Channels;
          channelInformations.MaxFrequencie = channelStream.WaveFormat.SampleRate / 2f;
          channelInformations.SampleRate = channelStream.WaveFormat.SampleRate;
          channelInformations.BinSize = (channelInformations.SampleRate / (FastFourierTransform.N));

          using (BinaryWriter writer = new BinaryWriter(fileStream, System.Text.Encoding.UTF8, true))
          {
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.Duration)));
            writer.Write(channelInformations.Duration.Ticks);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.Channels)));
            writer.Write(channelInformations.Channels);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.MaxFrequencie)));
            writer.Write(channelInformations.MaxFrequencie);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.SampleRate)));
            writer.Write(channelInformations.SampleRate);
            writer.Write(System.Text.Encoding.UTF8.GetBytes(nameof(channelInformations.BinSize)));
            writer.Write(channelInformations.BinSize);
            writer.Write(System.Text.Encoding.UTF8.GetBytes("N"));
            writer.Write(FastFourierTransform.N);
          }

          onGetChannelInformations?.Invoke(channelInformations);

          // BlockAlign is the size of one whole frame of the float channel stream. Advancing by it
          // feeds only the first channel's sample of each frame into the aggregator.
          var step = channelStream.WaveFormat.BlockAlign;
          // This is MaxFrequencie·2/24000, i.e. SampleRate/24000, clamped to 1..2 and then
          // rounded. 44100 Hz gives 1.8375 → 2, 48000 gives 2, 22050 gives 0.92 → 1, and 32000
          // gives 1.33 → 1.
          var level = Math.Min(Math.Max(((2d * channelInformations.MaxFrequencie) / HIGH_FREQUENCIE_UPPER), 1), 2);
          var levelStep = (int)Math.Round(level);
          // Byte distance between the marks where reading resumes after Add returns true; with N =
          // 1024 it is 1024 or 2048.
          int stepOffsetPerLoop = FastFourierTransform.N * levelStep;

          using (SampleAggregator aggregator = new SampleAggregator(FastFourierTransform.N))
          {
            // Runs for each calculated FFT and appends Result.Length/2 doubles to fileStream,
            // which is still open inside these usings. FFTReader assumes each block is 8*(N/2)
            // bytes, which holds when Result has N entries; for N = 1024 that is 512 values, 4096
            // bytes.
            aggregator.FftCalculated += (s, e) =>
            {
              int max = e.Result.Length / 2;
              for (long i = 0; i < max; i++)
              {

                // Pairs bin i with its mirror at Length-1-i and writes the smaller of their
                // GetYPercentLog values, folding the spectrum onto its first half.
                Int64 indexBegin = i;
                Int64 indexEnd = (e.Result.Length - i - 1);

                double amplitudeBegin = e.Result[indexBegin].GetYPercentLog();
                double amplitudeEnd = e.Result[indexEnd].GetYPercentLog();

                double min = Math.Min(amplitudeBegin, amplitudeEnd);

                byte[] minBytes = BitConverter.GetBytes(min);
                fileStream.Write(minBytes, 0, minBytes.Length);
              }
            };

            aggregator.PerformFFT = true;

            // The whole converted stream is loaded into one array at once, so memory use grows
            // with track length.
            var waveData = new byte[channelStream.Length];

            channelStream.Read(waveData, 0, waveData.Length);
            int waveNext = 0;
            int offset = 0;
            while (offset < waveData.Length)
            {
              // Each offset is read as one 32-bit float sample.
              float f = BitConverter.ToSingle(waveData, offset);

              // When Add returns true, reading resumes at the next stepOffsetPerLoop mark, counted
              // from the previous mark rather than from the current offset. Otherwise it moves on
              // by one frame.
              if (aggregator.Add(f))
              {
                waveNext += stepOffsetPerLoop;
                offset = waveNext;
              }
              else
              {
                offset += step;
              }
              // Progress is the byte offset over the buffer length.
              progress?.Report((double)offset / (double)waveData.Length);
            }
          }
        }
      }
      GC.WaitForPendingFinalizers();
      return path;
    }

    /// <summary>
    /// Same temporary-WAV round trip as the MP3 GetWAVE overload, feeding the FFT pass instead.
    /// </summary>
    public static String GetFFT(this Mp3FileReader reader, string savePath = "", CIDelegate onGetChannelInformations = null, IProgress<double> progress = null)
    {
      var fileName = Guid.NewGuid().ToString() + "To.wav";
      var path = System.IO.Path.Combine(savePath, fileName);

      try
      {
        ConvertMP3ToWAV(path, reader);
        using (var reader2 = new WaveFileReader(path))
        {
          return GetFFT(reader2, savePath, onGetChannelInformations, progress);
        }
      }
      finally
      {
        if (File.Exists(path))
          File.Delete(path);
      }
    }

    #endregion

    private static void ConvertMP3ToWAV(string filePath, Mp3FileReader reader)
    {
      // Creates the directory of the full path, so a bare file name resolves to the current
      // directory. CreateDirectory does nothing when the directory already exists.
      Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(filePath)));
      using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read)){
        // The WaveFileWriter is disposed before the FileStream, so it can complete the WAV header
        // lengths while the file is still open.
        using (WaveFileWriter writer = new WaveFileWriter(fs, reader.WaveFormat))
        {
            // Copies the decoded PCM, passing four seconds' worth of bytes (AverageBytesPerSecond
            // × 4) as the size argument.
            LumosTools.CopyStream(reader, writer, reader.WaveFormat.AverageBytesPerSecond * 4, null);
        }
      }
    
      
    }

    /// <summary>
    /// Inputs below treshold become treshold, and the excess above it is divided by ratio. For
    /// example, with treshold 4 and ratio 2: 10 → 7 and 3 → 4. A ratio of 0 gives infinity above
    /// the threshold.
    /// </summary>
    public static double Compressor(this double lIn, double treshold, double ratio)
    {
      double lOut;
      if (lIn < treshold)
      {
        lOut = treshold;
      }
      else
      {
        lOut = ((lIn - treshold) / ratio) + treshold;
      }
      return lOut;
    }

    /// <summary>
    /// Dezibel-Messung ohne Korrekturwerte
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static double dBZ(this double value, double frequencie)
    {
      // Returns value unchanged; frequencie is not used.
      double result = value;
      return result;
    }

    /// <summary>
    /// Dezibel-Messung ohne Korrekturwerte
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static float dBZ(this float value, double frequencie)
    {
      return (float)AudioTools.dBZ((double)value, frequencie);
    }

    /// <summary>
    /// Dezibel-Messung mit A-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static double dBA(this double value, double frequencie)
    {
      // Adds the A-weighting gain in dB for frequencie; the 2.0 term brings the gain at 1000 Hz to
      // about 0. A frequency of 0 makes the log argument 0, giving negative infinity.
      double result = value + (2.0 + 20.0 * Math.Log10((Math.Pow(12196.0, 2) * Math.Pow(frequencie, 4)) / ((Math.Pow(frequencie, 2) + Math.Pow(20.6, 2)) * (Math.Pow(frequencie, 2) + Math.Pow(12196, 2)) * (Math.Pow(Math.Pow(frequencie, 2) + Math.Pow(107.7, 2), .5) * Math.Pow(Math.Pow(frequencie, 2) + Math.Pow(737.9, 2), .5)))));
      return result;
    }

    /// <summary>
    /// Dezibel-Messung mit A-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static float dBA(this float value, double frequencie)
    {
      return (float)AudioTools.dBA((double)value, frequencie);
    }

    /// <summary>
    /// Dezibel-Messung mit B-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static double dBB(this double value, double frequencie)
    {
      // Unlike A, this uses an f³ numerator and a single square-root pole at 158.5 Hz. The 0.17
      // term brings 1000 Hz to about 0.
      double result = value + (0.17 + 20.0 * Math.Log10(
        (Math.Pow(12196.0, 2) * Math.Pow(frequencie, 3)) /
        ((Math.Pow(frequencie, 2) + Math.Pow(20.6, 2)) * (Math.Pow(frequencie, 2) + Math.Pow(12196, 2)) *
        Math.Pow(Math.Pow(frequencie, 2) + Math.Pow(158.5, 2), .5))));
      return result;
    }

    /// <summary>
    /// Dezibel-Messung mit B-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static float dBB(this float value, double frequencie)
    {
      return (float)AudioTools.dBB((double)value, frequencie);
    }

    /// <summary>
    /// Dezibel-Messung mit C-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static double dBC(this double value, double frequencie)
    {
      // Keeps only the 20.6 Hz and 12196 Hz poles, so the curve stays flat through the mid range.
      // The 0.06 term brings 1000 Hz to about 0.
      double result = value + (0.06 + 20.0 * Math.Log10((Math.Pow(12196, 2) * Math.Pow(frequencie, 2)) / ((Math.Pow(frequencie, 2) + Math.Pow(20.6, 2)) * (Math.Pow(frequencie, 2) + Math.Pow(12196, 2)))));
      return result;
    }

    /// <summary>
    /// Dezibel-Messung mit C-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static float dBC(this float value, double frequencie)
    {
      return (float)AudioTools.dBC((double)value, frequencie);
    }

    /// <summary>
    /// Dezibel-Messung mit D-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static double dBD(this double value, double frequencie)
    {
      // h is the ratio of two quadratic terms in f². r scales f by the constant and by √h over two
      // further poles, and 20·log10(r) is the D gain added to value.
      double h = (((Math.Pow(1037918.48 - (Math.Pow(frequencie, 2)), 2)) + (1080768.16 * Math.Pow(frequencie, 2))) / ((Math.Pow(9837328.0 - (Math.Pow(frequencie, 2)), 2)) + (11723776.0 * Math.Pow(frequencie, 2))));
      double r = (frequencie / 6.896688496476E-05) * (Math.Pow(h / ((Math.Pow(frequencie, 2) + 79919.29) * (Math.Pow(frequencie, 2) + 1345600)), .5));
      double result = value + (20.0 * Math.Log10(r));
      return result;
    }

    /// <summary>
    /// Dezibel-Messung mit D-Kurven-Anpassung
    /// </summary>
    /// <param name="value"></param>
    /// <param name="frequencie"></param>
    /// <returns></returns>
    public static float dBD(this float value, double frequencie)
    {
      return (float)AudioTools.dBD((double)value, frequencie);
    }

    /// <summary>
    /// Serialized data holds the numbers, not the declaration order, so each name must keep its
    /// value; the values run Z=0, D=1, C=2, B=3, A=4.
    /// </summary>
    [Serializable] //!!Reihenfolge nicht ändern
    public enum dB
    {
      Z = 0, //ohne Korrekturwerte (normal)
      A = 4, //A-Kurven-Anpassung
      B = 3, //B-Kurven-Anpassung
      C = 2, //C-Kurven-Anpassung
      D = 1, //D-Kurven-Anpassung
    }

    /// <summary>
    /// Reader for the files GetWAVE and GetFFT write. The constructor parses the header into
    /// Informations and N and records where the data blocks start. Subclasses set Bins and BinSize
    /// and seek by block index from StartPosition.
    /// </summary>
    public abstract class AudioTempReader : IDisposable
    {
      private System.IO.Stream stream;

      protected Single[] currentOutputValue;
      protected Byte[] buffer;

      protected int charlength { get; private set; }
      protected int intlength { get; private set; }
      protected int longlength { get; private set; }
      protected int floatlength { get; private set; }
      protected int doublelength { get; private set; }

      public FastFourierTransform.ChannelInformations Informations { get; protected set; }
      public int N { get; private set; }
      public int Bins { get; protected set; }
      public int BinSize { get; protected set; }
      public long StartPosition { get; private set; }

      public AudioTempReader(string path)
      {
        this.stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        doRead();
      }

      public AudioTempReader(Byte[] stream)
      {
        this.stream = stream.ToMS();
        stream = null;
        doRead();
      }

      private void doRead()
      {
        // Widths are measured at runtime: 1 byte for an ASCII char in UTF-8, 4 for int and float,
        // 8 for long and double.
        charlength = System.Text.Encoding.UTF8.GetBytes("A").Length;
        intlength = BitConverter.GetBytes(0).Length;
        longlength = BitConverter.GetBytes(0L).Length;
        floatlength = BitConverter.GetBytes(0f).Length;
        doublelength = BitConverter.GetBytes(0d).Length;

        Informations = new FastFourierTransform.ChannelInformations();
        buffer = new Byte[longlength];
        // Skips the 8 bytes of "Duration" from the start, then reads the ticks. Each later field
        // skips its name relative to the current position, so the reads must follow the writer's
        // field order exactly.
        stream.Seek(charlength * (nameof(FastFourierTransform.ChannelInformations.Duration).Length), System.IO.SeekOrigin.Begin);
        stream.Read(buffer, 0, buffer.Length);
        Informations.Duration = new TimeSpan(BitConverter.ToInt64(buffer, 0));       
        stream.Seek(charlength * (nameof(FastFourierTransform.ChannelInformations.Channels).Length), System.IO.SeekOrigin.Current);
        buffer = new Byte[intlength];
        stream.Read(buffer, 0, buffer.Length);
        Informations.Channels = BitConverter.ToInt32(buffer, 0);
        stream.Seek(charlength * (nameof(FastFourierTransform.ChannelInformations.MaxFrequencie).Length), System.IO.SeekOrigin.Current);
        buffer = new Byte[floatlength];
        stream.Read(buffer, 0, buffer.Length);
        Informations.MaxFrequencie = BitConverter.ToSingle(buffer, 0);
        stream.Seek(charlength * (nameof(FastFourierTransform.ChannelInformations.SampleRate).Length), System.IO.SeekOrigin.Current);
        buffer = new Byte[floatlength];
        stream.Read(buffer, 0, buffer.Length);
        Informations.SampleRate = BitConverter.ToSingle(buffer, 0);
        stream.Seek(charlength * (nameof(FastFourierTransform.ChannelInformations.BinSize).Length), System.IO.SeekOrigin.Current);
        buffer = new Byte[floatlength];
        stream.Read(buffer, 0, buffer.Length);
        Informations.BinSize = BitConverter.ToSingle(buffer, 0);
        stream.Seek(charlength * ("N").Length, System.IO.SeekOrigin.Current);
        buffer = new Byte[intlength];
        stream.Read(buffer, 0, buffer.Length);
        N = BitConverter.ToInt32(buffer, 0);

        // With the widths used here, the header spans 47 name bytes plus 28 value bytes, so
        // StartPosition is 75.
        StartPosition = this.stream.Position;
      }

      public long Length
      {
        get { return stream.Length; }
      }

      public long Position
      {
        get
        {
          return stream.Position;
        }
        set
        {
          stream.Position = value;
        }
      }

      public int Read(byte[] buffer, int offset, int count)
      {
        return stream.Read(buffer, offset, count);
      }

      public long Seek(long offset, SeekOrigin origin)
      {
        return stream.Seek(offset, origin);
      }

      public void Dispose()
      {
        if (stream == null)
          return;
        stream.Flush();
        stream.Dispose();
      }
    }

    public class FFTReader : AudioTempReader
    {
      public FFTReader(String path) : base(path)
      {
        // Bins is the number of FFT blocks, i.e. data bytes / (8*(N/2)). For N = 1024 and 40960
        // data bytes that gives 10 bins and a BinSize of 4096. Fewer data bytes than one block
        // gives Bins 0, and the next integer division throws DivideByZeroException.
        Bins = (int)((Length - StartPosition) / (8 * (N / 2)));
        BinSize = (int)((Length - StartPosition) / Bins);
      }

      public FFTReader(byte[] buffer) : base(buffer)
      {
        Bins = (int)((Length - StartPosition) / (8 * (N / 2)));
        BinSize = (int)((Length - StartPosition) / Bins);
      }

      /// <summary>
      /// Returns one block as N/2 values, each read as a double and narrowed to float. A new array
      /// is made per call and also kept in currentOutputValue.
      /// </summary>
      public Single[] ReadBin(int bin)
      {
        Seek(StartPosition + BinSize * bin, System.IO.SeekOrigin.Begin);
        currentOutputValue = new Single[N / 2];
        buffer = new Byte[doublelength];

        for (int i = 0; i < currentOutputValue.Length; i++)
        {
          Read(buffer, 0, buffer.Length);
          currentOutputValue[i] = (float)BitConverter.ToDouble(buffer, 0);
        }

        return currentOutputValue;
      }
    }

    public class WAVEReader : AudioTempReader
    {
      public WAVEReader(String path) : base(path)
      {
        // Each block is two floats (max, min), so BinSize is 8 bytes and Bins is data bytes / 8.
        BinSize = floatlength * 2;
        Bins = (int)((Length - StartPosition) / BinSize);        
      }

      public WAVEReader(byte[] buffer) : base(buffer)
      {
        BinSize = floatlength * 2;
        Bins = (int)((Length - StartPosition) / BinSize);
      }

      /// <summary>
      /// Returns one block as (min, max) in the 0..1 scale GetWAVE wrote. The 0.5 starting values
      /// are replaced by the two reads.
      /// </summary>
      public Pair<float, float> ReadBin(int bin)
      {
        Seek(StartPosition + BinSize * bin, System.IO.SeekOrigin.Begin);
        buffer = new Byte[floatlength];
        Single min = 0.5f;
        Single max = 0.5f;
        for (int i = 0; i < 2; i++)
        {
          Read(buffer, 0, buffer.Length);
          // the writer stores max first, then min
          if (i == 0)
            max = BitConverter.ToSingle(buffer, 0);
          else
          min = BitConverter.ToSingle(buffer, 0);
        }
        
        return new Pair<float, float>(min, max);
      }
    }
  }
}
