namespace org.symefen.lumos.Kernel.PropertyValue.Filter
{
    public class ValueDeltaSupport
    {
        private long _value;
        private int _rounds;

        /// <summary>
        /// Null if this is the last value delta support.
        /// </summary>
        public ValueDeltaSupport Child { get; set; }

        public long Target { get; set; }

        public int Rounds { get { return _rounds; } }
        public long Value { get { return _value; } }

        /// <summary>
        /// Null when Target is 0, so there is no division by zero; for example, Value 15 with
        /// Target 60 gives 0.25.
        /// </summary>
        public double? PercentValue { get { return Target != 0 ? ((double)Value) / ((double)Target) : default(double?); } }

        /// <summary>
        /// Clears the whole chain below this node as well, so a reset never leaves a child holding
        /// stale counts.
        /// </summary>
        public void Reset()
        {
            _value = 0;
            _rounds = 0;
            if (Child != null)
                Child.Reset();
        }

        /// <summary>
        /// Updates seconds by delta and adjusts rest count accordingly.
        /// </summary>
        /// <returns>true if any rest value was just forwarded.</returns>
        public bool Update(long delta)
        {
            // With a child and a delta of zero or less the loop below never runs, so nothing
            // changes and false is returned.
            long tmpDelta = delta;
            if (Child == null)
                return UpdateNoChild(tmpDelta);

            bool found = false;

            //as long as updating may touch child set - the child check in the if clause will "break" the loop meaning no "parent" update will happen,
            //because the value overflow of sub sets have already taken care.
            while (tmpDelta > 0)
            {
                found |= UpdateChild(ref tmpDelta);
            }
            return found;
        }

        private bool UpdateChild(ref long delta)
        {
            // Room left before this counter reaches Target.
            long remDelta = Target - Value;
            // The delta fits without reaching Target, so it is absorbed here and the child is not
            // touched. The last node takes all of it when its Target is 0 or less, since such a
            // Target never wraps (as in UpdateNoChild).
            if (remDelta > delta || (Child == null && Target <= 0))
            {
                _value += delta;
                delta = 0;
                return false;
            }

            if (remDelta > 0)
                delta -= remDelta;
            //Value needs to be incremented by leftover, reset child and proceed with "deeper" delta
            if (Child == null || Child.UpdateChild(ref delta))
            {
                _value = 0;
                // Rounds wraps back to 0 after int.MaxValue instead of overflowing.
                if (_rounds < int.MaxValue)
                    _rounds++;
                else _rounds = 0;
                return true;
            }
            else
            {
                //Oops no overflow. Rest is not 0 but something above 0 and therefore not 0.
                _value = Target;
                return false;
            }
        }

        /// <summary>
        /// For example, Target 60, value 50 and delta 25 give 75, then 15 with one round added, and
        /// true is returned.
        /// </summary>
        private bool UpdateNoChild(long delta)
        {
            _value += delta;
            bool found = false;

            // A Target of 0 or less never wraps, so the value simply accumulates.
            while (Target > 0 && !(_value < Target))
            {
                _value -= Target;
                if (_rounds < int.MaxValue)
                    _rounds++;
                else _rounds = 0;
                found = true;
            }
            return found;
        }
    }
}
