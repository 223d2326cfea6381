/*
 * Immutable pair of a trigger name and its value, compared by both strings, with shared EMPTY and
 * DEFAULT instances.
 */
using System;
using System.Xml.Serialization;

namespace org.symefen.lumos.Kernel.Scene.Trigger
{
    [Serializable]
    public struct TriggerValue
    {
        public readonly string Trigger;
        public readonly string Value;

        public TriggerValue(string trigger, string value)
        {
            Trigger = trigger;
            Value = value;
        }

        public override bool Equals(object obj)
        {
            if (obj is TriggerValue)
            {
                TriggerValue b = (TriggerValue)obj;
                return Equals(Trigger, b.Trigger) && Equals(Value, b.Value);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Null fields hash like empty strings, and the value's hash is weighted by 17, so
            // swapped pairs such as (a, b) and (b, a) usually hash differently.
            return (Trigger ?? "").GetHashCode() + 17 * (Value ?? "").GetHashCode();
        }

        public static readonly TriggerValue EMPTY = new TriggerValue(string.Empty, string.Empty);
        public static readonly TriggerValue DEFAULT = new TriggerValue("manual", "1");
    }
}
