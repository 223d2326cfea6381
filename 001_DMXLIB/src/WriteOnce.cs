/*
 * Holds a value that can be assigned only once. Reading it before assignment either throws or
 * returns a default set in the constructor. An implicit conversion to T reads through Value.
 */
using System;

namespace DMXLIB
{
    #region Helper class for WriteOnce property

    /// <summary>
    /// Castable wrapper around WriteOnce value
    /// Just swaps value returned if not set, for more readable type conversions.
    /// </summary>
    [Serializable()]
    public sealed class WriteOnce<T> 
    {
        T value;

        readonly string valueName;
        readonly bool throwWhenNull;
        readonly T _default;

        /// <summary>
        /// Unset reads throw by default, with default(T) kept as the fallback.
        /// </summary>
        public WriteOnce(string valueName)
            : this(valueName, true)
        {
        }

        public WriteOnce(string valueName, bool throwWhenNull)
            : this(valueName, throwWhenNull, default(T))
        {
        }

        public WriteOnce(string valueName, bool throwWhenNull, T _default)
        {
            this.valueName = valueName;
            this.throwWhenNull = throwWhenNull;
            this._default = _default;
        }

        public override string ToString()
        {
            // Reads ValueOrDefault rather than Value, so printing an unset instance never throws
            // even when throwWhenNull is true.
            if (ValueOrDefault == null)
                return "null";

            return ValueOrDefault.ToString();
        }

        public bool HasValue { get; private set; }

        public T Value
        {
            get
            {
                if (!HasValue)
                {
                    if (throwWhenNull)
                        throw new InvalidOperationException(valueName + " not set");
                    else
                        return _default;
                }

                return value;
            }
            set
            {
                // A second assignment throws even if it carries the same value, so the first
                // stored value can't be replaced.
                if (HasValue)
                    throw new InvalidOperationException(valueName + " already set");

                HasValue = true;
                this.value = value;
            }
        }

        private T ValueOrDefault
        {
            get
            {
                if (!HasValue)
                    return _default;
                return value;
            }
        }

        /// <summary>
        /// Goes through Value, so converting an unset instance with throwWhenNull true throws
        /// InvalidOperationException, and a null wrapper throws NullReferenceException.
        /// </summary>
        public static implicit operator T(WriteOnce<T> value)
        {
            return value.Value;
        }
    }

    #endregion Helper class for WriteOnce property
}
