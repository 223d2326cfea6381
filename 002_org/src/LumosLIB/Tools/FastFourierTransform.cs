using System;
using NAudio.Dsp;

namespace LumosLIB.Tools
{
  /// <summary>
  /// Settings and results of the spectrum analysis of AudioTools: the FFT length N and the facts
  /// of an analysed audio stream.
  /// </summary>
  public static class FastFourierTransform
  {
    /// <summary>
    /// Samples per FFT frame (a power of two).
    /// </summary>
    public const int N = 1024;

    /// <summary>
    /// Lowest level (dB) shown; quieter bins give 0.
    /// </summary>
    private const double MIN_DB = -90;

    /// <summary>
    /// Facts of an analysed stream, written into the header of the .wave and .fft files.
    /// </summary>
    public class ChannelInformations
    {
      public TimeSpan Duration { get; set; }
      public int Channels { get; set; }
      public float MaxFrequencie { get; set; }
      public float SampleRate { get; set; }
      /// <summary>
      /// Width of one FFT bin in Hz (SampleRate / N).
      /// </summary>
      public float BinSize { get; set; }
    }

    public delegate void CIDelegate(ChannelInformations informations);

    /// <summary>
    /// The level of a bin on a logarithmic scale as a fraction: 0 dB (full scale) gives 1,
    /// MIN_DB and below give 0.
    /// </summary>
    public static double GetYPercentLog(this Complex c)
    {
      double power = (double)c.X * c.X + (double)c.Y * c.Y;
      if (power <= 0) return 0;
      double db = 10 * Math.Log10(power);
      return LumosTools.Limit((db - MIN_DB) / -MIN_DB, 0, 1);
    }
  }
}
