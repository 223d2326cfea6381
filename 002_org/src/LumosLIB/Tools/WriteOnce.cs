/*
 * Holds a value that can be assigned only once; a second assignment throws. Reading before
 * assignment throws when throwWhenNull is set, and otherwise returns the constructor's default.
 */
using System;
using System.Security.Permissions;
using LumosLIB.Kernel.Log;

namespace LumosLIB.Tools
{
    [Serializable]
    public sealed class WriteOnce<T>
    {
        private readonly string valueName;
        private readonly bool throwWhenNull;
        private readonly T _default;
        private T value;

        public WriteOnce(string valueName, bool throwWhenNull = true, T _default = default(T))
        {
            this.valueName = valueName;
            this.throwWhenNull = throwWhenNull;
            this._default = _default;
        }

        /// <summary>
        /// cannot throw
        /// </summary>
        public override string ToString()
        {
            // An unset value prints the default, or "null" when that default is null.
            return ValueOrDefault != null ? ValueOrDefault.ToString() : "null";
        }



        /// <summary>
        /// Set only by the Value setter, so assigning null or default(T) still counts as set.
        /// </summary>
        public bool HasValue { get; private set; }
	    public T Value
	    {
	        get
	        {
	            if (!HasValue)
	            {
	                if(throwWhenNull)throw new InvalidOperationException(valueName + " not set");
                    return _default;
                }
	            return value;
	        }
	        set
	        {
	            if (HasValue) throw new InvalidOperationException(valueName + " already set");
	            HasValue = true;
	            this.value = value;
	        }
	    }

        /// <summary>
        /// cannot throw
        /// </summary>
        private T ValueOrDefault
        {
            get
            {
                return HasValue ? value : _default;
            }
        }

        public static implicit operator T(WriteOnce<T> value)
        {
            // A null wrapper converts to default(T), not to the constructor's default. Otherwise
            // the conversion goes through Value and may throw.
            return value == null ? default(T) : value.Value;
        } 
	}
}
