/*
 * Serializable snapshot of one effect sample: time, period time, frequency, phase and a vector of
 * values, all set only through the constructor.
 */
using System;

namespace org.symefen.lumos.Kernel.PropertyValue.EffectVisalizationData
{
    [Serializable]
    public class EffectVector
    {
        public double Time { get; private set; }
        public double PeriodTime { get; private set; }
        public double Frequency { get; private set; }
        public double Phase { get; private set; }
        public double[] Vector { get; private set; }

        public EffectVector(double time, double periodTime, double frequency, double phase, double[] vector)
        {
            Time = time;
            PeriodTime = periodTime;
            Frequency = frequency;
            Phase = phase;
            // Keeps the caller's array itself, so its elements stay mutable despite the private
            // setter.
            Vector = vector;
        }
    }
}
