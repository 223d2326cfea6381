using System;
using NAudio.Dsp;

namespace LumosLIB.Tools
{
  /// <summary>
  /// Collects samples into frames of fftLength; when PerformFFT is set, each full frame is
  /// windowed (Hamming), transformed and handed to FftCalculated.
  /// </summary>
  public class SampleAggregator : IDisposable
  {
    private readonly Complex[] fftBuffer;
    private readonly int m;
    private int fftPos;

    public event EventHandler<FftEventArgs> FftCalculated;

    public bool PerformFFT { get; set; }

    public SampleAggregator(int fftLength)
    {
      m = (int)Math.Log(fftLength, 2.0);
      if (fftLength < 2 || 1 << m != fftLength) throw new ArgumentException("the FFT length must be a power of two", nameof(fftLength));
      fftBuffer = new Complex[fftLength];
    }

    /// <summary>
    /// Adds one sample; true when it completed a frame (the FFT ran if PerformFFT is set).
    /// </summary>
    public bool Add(float value)
    {
      if (PerformFFT && FftCalculated != null)
      {
        fftBuffer[fftPos].X = (float)(value * NAudio.Dsp.FastFourierTransform.HammingWindow(fftPos, fftBuffer.Length));
        fftBuffer[fftPos].Y = 0;
        fftPos++;
        if (fftPos >= fftBuffer.Length)
        {
          fftPos = 0;
          NAudio.Dsp.FastFourierTransform.FFT(true, m, fftBuffer);
          FftCalculated(this, new FftEventArgs(fftBuffer));
          return true;
        }
      }
      return false;
    }

    public void Dispose()
    {
      FftCalculated = null;
    }
  }

  public class FftEventArgs : EventArgs
  {
    public FftEventArgs(Complex[] result)
    {
      Result = result;
    }

    public Complex[] Result { get; private set; }
  }
}
