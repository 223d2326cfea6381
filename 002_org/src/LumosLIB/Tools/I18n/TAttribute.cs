using System;

namespace LumosLIB.Tools.I18n
{
    /// <summary>
    /// Attribute that contains the intended translatable Text of a Member
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    public class TAttribute : Attribute
    {
        /// <summary>
        /// Raw (non translated) Text
        /// </summary>
        public readonly String Text;
        /// <summary>
        /// Null when built with the single-argument constructor.
        /// </summary>
        public readonly String Context;

        public TAttribute(string text)
        {
            Text = text;
        }

        public TAttribute(string ctx, string text) : this(text)
        {
            Context = ctx;
        }

        public override bool Equals(object obj)
        {
            var other = obj as TAttribute;
            return other != null && Equals(Text, other.Text) && Equals(Context, other.Context);
        }

        public override int GetHashCode()
        {
            // Hashes both Text and Context so it stays consistent with Equals. A null Text may
            // fail inside CalculateHash.
            return Text.CalculateHash(Context);
        }
    }
}
