/*
 * Models a tree of power sources, each with named consumers whose readings are smoothed by an
 * AverageRoundBuffer. Readings go in through the indexer setter, but the published AverageValue
 * only changes when ResetAvgValues is called, so SumUsageAmps and the indexer getter report the
 * snapshot from the last reset. Parent links are kept in step with the child lists by AddSubSource
 * and RemoveSubSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Electricity
{
    [Serializable]
    public class PowerSource
    {
        public readonly string ID;
        public uint Number;

        // List with sub sources
        private readonly List<PowerSource> _subSources = new List<PowerSource>();

        // List of consumers
        private readonly Dictionary<string,AverageRoundBuffer> _consumers = new Dictionary<string, AverageRoundBuffer>();

        public PowerSource(string id)
        {
            ID = id;
            Displayed = true;
        }

        public string Name { get; set; }
        /// <summary>
        /// Voltage is fixed, so a 16 A source gives PossibleWatts 16 * 230 = 3680.
        /// </summary>
        public double Voltage { get { return 230; } }
        public uint PossibleAmps { get; set; }
        public double PossibleWatts { get { return PossibleAmps*Voltage; }}
        public bool Displayed { get; set; }
        public PowerSource Parent { get; private set; }

        public double SumUsageAmps
        {
            get
            {
                // Consumers
                double sum = 0.0;
                // Uses each consumer's AverageValue, the value taken at the last ResetAvg rather
                // than the live readings, and adds the subsources' sums recursively so the whole
                // subtree is counted.
                if(_consumers.Count > 0)
                    sum += _consumers.Values.Sum(c => c.AverageValue);

                // SubSources
                if(_subSources.Count > 0)
                    sum += _subSources.Sum(c => c.SumUsageAmps);

                return sum;
            }
        }
        public double SumUsageWatts{get { return SumUsageAmps*Voltage; }}

        public IEnumerable<string> Consumers{get { return _consumers.Keys; }}
        public IEnumerable<PowerSource> SubSources { get { return _subSources.AsReadOnly(); } }

        public void AddConsumer(string consumerId, double initValue=0)
        {
            if(string.IsNullOrWhiteSpace(consumerId)) throw new ArgumentNullException("consumerId");
            // A duplicate ID is ignored and keeps its readings; otherwise initValue becomes the
            // first sample of a 100-slot buffer.
            if (!_consumers.ContainsKey(consumerId))
                _consumers[consumerId] = new AverageRoundBuffer(100) {CurrentValue = initValue};
        }

        public bool RemoveConsumer(string consumerId)
        {
            if(string.IsNullOrWhiteSpace(consumerId)) throw new ArgumentNullException("consumerId");
            return _consumers.Remove(consumerId);
        }

        public bool HasConsumer(string consumerId)
        {
            return _consumers.ContainsKey(consumerId);
        }

        public double? this[string consumerId]
        {
            get
            {
                if(string.IsNullOrWhiteSpace(consumerId)) throw new ArgumentNullException("consumerId");
                AverageRoundBuffer amp;
                // An unknown consumer yields null; a known one returns its snapshot from the last
                // ResetAvg, which is 0 until the first reset.
                if (!_consumers.TryGetValue(consumerId, out amp))
                    return null;
                return amp.AverageValue;
            }
            set
            {
                if(string.IsNullOrWhiteSpace(consumerId)) throw new ArgumentNullException("consumerId");
                AverageRoundBuffer avg;
                if (!_consumers.TryGetValue(consumerId, out avg))
                    throw new ArgumentException("Consumer not found!");
                // Each write adds one sample; null is stored as 0.
                avg.CurrentValue = value ?? 0;
            }
        }

        public void AddSubSource(PowerSource source)
        {
            if(source == null) throw new ArgumentNullException("source");
            // Any source that has a parent is rejected, including one already attached here.
            if(source.Parent != null)
                throw new ArgumentException("Source already attached to different Parent: " + source.Parent);

            if(!_subSources.Contains(source))
                _subSources.Add(source);
            source.Parent = this;
        }

        public void RemoveSubSource(string id)
        {
            var source = _subSources.FirstOrDefault(c => c.ID == id);
            // An unknown ID is ignored.
            if(source != null)
                RemoveSubSource(source);
        }

        public void RemoveSubSource(PowerSource source)
        {
            if(source == null) throw new ArgumentNullException("source");
            // The source must be a child of this one; afterwards it has no parent and can be
            // attached elsewhere.
            if(source.Parent != this) throw new ArgumentException("Source not attached to this Parent");
            _subSources.Remove(source);
            source.Parent = null;
        }

        public void ResetAvgValues()
        {
            _consumers.Values.ForEach(c => c.ResetAvg());
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}A, Displayed: {2}", Name, PossibleAmps, Displayed);
        }

        public string ToExportString()
        {
            // Walks up the parents, so a source named C under B under A exports as "A -> B -> C".
            if (Parent != null)
                return string.Format("{0} -> {1}", Parent.ToExportString(), Name);
            return Name;
        }

        public bool EqualsDeep(PowerSource other)
        {
            // Deep equality covers ID, Name, the subtree and the set of consumer IDs; Number,
            // PossibleAmps, Displayed and readings are not compared.
            return other != null && Equals(other.ID, ID) && Equals(other.Name, Name)
                   && other.SubSources.EqualsContent(SubSources, new PowerSourceDeepComparer())
                   && other.Consumers.ToHashSet().SetEquals(Consumers);
        }

        private class PowerSourceDeepComparer : IEqualityComparer<PowerSource>, System.Collections.IEqualityComparer
        {
            public bool Equals(PowerSource x, PowerSource y)
            {
                if (y == null && x == null)
                    return true;
                return x?.EqualsDeep(y) ?? false;
            }

            public int GetHashCode(PowerSource obj)
            {
                return obj?.GetHashCode() ?? 0;
            }

            bool System.Collections.IEqualityComparer.Equals(object x, object y)
            {
                var sourceX = x as PowerSource;
                var sourceY = y as PowerSource;
                // If either argument is a PowerSource, the generic overload decides; two non-null
                // objects of other types are unequal.
                if (sourceX != null || sourceY != null)
                    return Equals(sourceX, sourceY);
                return x == null && y == null;
            }

            int System.Collections.IEqualityComparer.GetHashCode(object obj)
            {
                return GetHashCode(obj as PowerSource);
            }
        }
    }

    [Serializable]
    public class AverageRoundBuffer
    {
        private double currentValue = 0;
        /// <summary>
        /// Serialized with the sum and pointer, so a deserialized buffer goes on averaging.
        /// </summary>
        private readonly double[] avgBuffer;
        private double avgSum = 0;
        private int avgPointer = 0;
        private bool avgBufferFull = false;

        public AverageRoundBuffer(int bufferSize = 100)
        {
            avgBuffer = new double[bufferSize];
        }

        public double CurrentValue
        {
            get { return currentValue; }
            set
            {
                currentValue = value;

                // Once full, the slot about to be overwritten leaves the sum first. With size 3:
                // after 2, 4, 6 the sum is 12 and the pointer is back at 0; writing 8 subtracts
                // the old 2, so the sum becomes 18 and PointInTimeAverageValue is 6.
                if (avgBufferFull)
                    avgSum -= avgBuffer[avgPointer];

                avgBuffer[avgPointer] = value;
                avgSum += value;

                if (++avgPointer >= avgBuffer.Length)
                {
                    avgBufferFull = true;
                    avgPointer = 0;
                }
            }
        }

        /// <summary>
        /// Only ResetAvg sets this, so it stays at the last snapshot while new samples arrive.
        /// </summary>
        public double AverageValue { get; private set; }
        public double PointInTimeAverageValue
        {
            get
            {
                if(avgBufferFull)
                    return Math.Round(avgSum / avgBuffer.Length, 2);
                // Before the buffer fills, the sum is divided by the count so far: after 2 and 4
                // it gives 6 / 2 = 3.
                if (avgPointer > 0)
                    return Math.Round(avgSum / avgPointer, 2);
                return 0;
            }
        }

        public void ResetAvg()
        {
            // Nothing happens while avgPointer is 0, which is the case both before any sample and
            // right after the pointer wraps on a full buffer.
            if (avgPointer > 0)
            {
                AverageValue = PointInTimeAverageValue;
                avgPointer = 0;
                avgBufferFull = false;
                // Slot contents stay in place; with avgBufferFull cleared they are overwritten
                // without being subtracted, so the next average starts from zero samples.
                avgSum = 0;
            }
        }
    }
}
