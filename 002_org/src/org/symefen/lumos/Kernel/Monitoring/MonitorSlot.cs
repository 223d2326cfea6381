/*
 * Collects measurements for one monitor slot and reports them as a raw value, a sum, a distinct
 * count or a rolling average, depending on its EMonitorSlotType and UseAverage. Producers call
 * SetMonitoringValue or Increment. A periodic Reset closes each interval: it copies Value into
 * ValueBackup, updates Min/Max tracking and clears the accumulators. The distinct set and the
 * average buffer are not serialized, so hooks keep the distinct count and mark the copy as
 * deserialized.
 */
using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel;
using System.Runtime.Serialization;
using System.Globalization;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Monitoring
{

    [Serializable()]
    public class MonitorSlot
    {

        public readonly string Name, User;

        /// <summary>
        /// Used to make the Value available for a UI-Refresh, while executing a measurement-slice-interval.
        /// It is only updated, when Reset() is called.
        /// </summary>
        private double valueBackup;
        public double ValueBackup { get { return valueBackup; } private set {valueBackup = value; }  }

        public readonly EMonitorSlotType Type;
        public readonly int ID;

        public bool UseAverage { get; set; }


        /// <summary>
        /// holds the current value
        /// </summary>
        private double value = 0;
        /// <summary>
        /// returns the current value
        /// </summary>
        public double Value
        {
            // INCREMENTAL returns the raw total even with UseAverage. The average branch divides
            // by 100 once the ring has wrapped, and otherwise by the sample count: samples 10, 20
            // and 30 give 60 / 3 = 20.
            get
            {
                // A distinct count is the set size, except on a deserialized slot, whose set was
                // not serialized; it reports the count captured at serialization.
                if (Type == EMonitorSlotType.DISTINCT_VALUES_PER_TIME || (Type == EMonitorSlotType.DISTINCT_VALUES && !UseAverage))
                {
                    if (_isDeserializedSlot)
                        return _distinctValuesSerializationBackup;
                    else
                        lock (_distinctValues)
                            return _distinctValues.Count;
                } // END IF
                else if (!UseAverage || Type == EMonitorSlotType.INCREMENTAL)
                    return value;
                else
                {
                    // calculate the value using a average
                    if (avrBufferFull)
                        return Math.Round(averageSum / 100, 2);
                    else if (avrPtr > 0)
                        return Math.Round(averageSum / avrPtr, 2);
                    else
                        return 0;
                }// END ELSE
            }
        }

        [NonSerialized]
        private bool _isDeserializedSlot = false;


        [NonSerialized]
        private HashSet<double> _distinctValues = new HashSet<double>();

        /// <summary>
        /// A ring of the last 100 samples. averageSum is their running total, and avrPtr is the
        /// next slot to overwrite, which is also the sample count until avrBufferFull is set.
        /// </summary>
        [NonSerialized]
        private double[] averageBuffer = new double[100];

        private double averageSum = 0;
        private int avrPtr = 0;
        private bool avrBufferFull = false;

        int _distinctValuesSerializationBackup;

        public MonitorSlot(string name, string user, EMonitorSlotType type, int id)
        {
            Name = name;
            User = user;
            Type = type;
            ID = id;

            TitleMessage = null;
            Min = 0;
            Max = 100;
            // These are sentinels, so the first sample replaces both: any value is below
            // Double.MaxValue and above Double.MinValue.
            MinValue = Double.MaxValue;
            MaxValue = Double.MinValue;
        } // >CTOR

        #region Updaters
        public void Increment()
        {
            SetMonitoringValue(1);
        } // >FUNC

        public void SetMonitoringValue(double value)
        {
            switch (Type)
            {
                case EMonitorSlotType.DISTINCT_VALUES:
                case EMonitorSlotType.DISTINCT_VALUES_PER_TIME:
                    // A set ignores repeats, so its size is the number of distinct values since
                    // the last Reset.
                    lock (_distinctValues)
                        _distinctValues.Add(value);
                    break;
                case EMonitorSlotType.INCREMENTAL:
                case EMonitorSlotType.INCREMENTAL_PER_TIME:
                    this.value += value;
                    break;
                case EMonitorSlotType.PERCENT:
                    // With the default 0..100 range, an in-range value is stored as is. Otherwise
                    // it goes through LumosTools.RuleOfThree with Max/Min, the 100/0 target and
                    // TRIM.
                    if (Min == 0 && Max == 100 && value >= 0 && value <= 100)
                        this.value = value;
                    else
                        this.value = LumosTools.RuleOfThree(value, Max, Min, 100, 0, LumosTools.ERuleOfThreeBehavior.TRIM);
                    break;
                default:
                    this.value = value;
                    break;
            }

            // calculate MinValue and MaxValue
            if (Type == EMonitorSlotType.ABSOLUTE || Type == EMonitorSlotType.PERCENT)
            {
                MinValue = Math.Min(MinValue, this.value);
                MaxValue = Math.Max(MaxValue, this.value);
            } // END IF

            // update the average buffer
            if (Type == EMonitorSlotType.ABSOLUTE || Type == EMonitorSlotType.PERCENT || Type == EMonitorSlotType.INCREMENTAL_PER_TIME)
                lock (averageBuffer)
                {
                    // Subtracting the slot's old value before overwriting it keeps averageSum
                    // equal to the buffer total; before the first wrap the old value is 0. For
                    // INCREMENTAL_PER_TIME, the pushed value is the running total so far.
                    averageSum -= averageBuffer[avrPtr];
                    averageBuffer[avrPtr] = this.value;
                    averageSum += this.value;

                    // The pointer wraps at 100: after index 99 is written it returns to 0 and the
                    // buffer is marked full, so the next sample replaces the oldest.
                    if(++avrPtr >= averageBuffer.Length)
                    {
                        avrBufferFull = true;
                        avrPtr = 0;
                    } // END IF
                } // END IF && LOCK
        } // >FUNC

        #endregion
        #region MinMax

        public double Min { get; set; }
        public double Max { get; set; }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }
        #endregion
        #region TitleDisplay

        public bool DisplayInTitle
        {
            get { return !string.IsNullOrEmpty(TitleMessage); }
        }

        public string TitleMessage { get; set; }

        public double TitleValue
        {
            get
            {
                switch (Type)
                {
                    case EMonitorSlotType.INCREMENTAL_PER_TIME:
                    case EMonitorSlotType.DISTINCT_VALUES_PER_TIME:
                        // Per-time slots show the last completed interval, because their live
                        // value is still filling up.
                        return ValueBackup;
                }// END
                return Value;
            } // >FUNC
        }
        #endregion

        public void Reset()
        {
            // The backup must be read before value and the set are cleared below. Per-time slots
            // and averaged distinct slots keep Min/Max across intervals from these backups; the
            // other types restart from the sentinels.
            ValueBackup = Value;
            if(Type == EMonitorSlotType.INCREMENTAL_PER_TIME || Type == EMonitorSlotType.DISTINCT_VALUES_PER_TIME
                || (Type == EMonitorSlotType.DISTINCT_VALUES && UseAverage))
            {
                MinValue = Math.Min(MinValue, ValueBackup);
                MaxValue = Math.Max(MaxValue, ValueBackup);
            } // END IF
            else
            {
                MinValue = Double.MaxValue;
                MaxValue = Double.MinValue;
            } // END ELSE

            // calculate the average buffer for distinct values
            if(Type == EMonitorSlotType.DISTINCT_VALUES && UseAverage)
                lock (_distinctValues)
                {
                    averageSum -= averageBuffer[avrPtr];
                    // Averaged distinct slots push one sample per interval, the distinct count,
                    // rather than one per call.
                    averageBuffer[avrPtr] = _distinctValues.Count;
                    averageSum += _distinctValues.Count;

                    if (++avrPtr >= averageBuffer.Length)
                    {
                        avrBufferFull = true;
                        avrPtr = 0;
                    } // END IF
                } // END IF && LOCK

            value = 0;
            lock (_distinctValues)
                _distinctValues.Clear();
        } // >FUNC

        [OnSerializing()]
        internal void OnSerializingMethod(StreamingContext context)
        {
            // The set size is read under the same lock that producers use, because the set itself
            // is not serialized.
            lock (_distinctValues)
                _distinctValuesSerializationBackup = _distinctValues.Count;
        } // >FUNC

        [OnDeserialized()]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            _isDeserializedSlot = true;
        } // >FUNC

        public override string ToString()
        {
            return "["+User+"] "+Name;
        }
        public string ToString2()
        {
            string rtn = string.Format(CultureInfo.InvariantCulture, "[{0}] {1}: {2}", ID, Name, Math.Round(TitleValue, 2));
            // Incremental slots show only their value. The others append Min and Max, e.g. "[3]
            // Load: 42.46, Min: 10, Max: 80", formatted with the invariant culture.
            if (Type != EMonitorSlotType.INCREMENTAL && Type != EMonitorSlotType.INCREMENTAL_PER_TIME)
                rtn += string.Format(CultureInfo.InvariantCulture, ", Min: {0}, Max: {1}", Math.Round(MinValue, 2), Math.Round(MaxValue, 2));
            return rtn;
        } // >FUNC
    } // >CLASS
} // >NS
