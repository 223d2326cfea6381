/*
 * Wraps a non-null value so that its ToString yields translated text through T._. A member with
 * ITranslateSupport is translated from its translatable string; any other member is translated
 * from its "T" format output or from its plain ToString.
 */
using System;
using System.Globalization;

namespace LumosLIB.Tools.I18n
{
    public static class TWrapper
    {
        public static TWrapper<TMember> Create<TMember>(TMember member)
        {
            return new TWrapper<TMember>(member);
        }
    }

    public class TWrapper<T>
    {
        public readonly T Member;

        public TWrapper(T member)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            Member = member;
        }

        public static implicit operator T(TWrapper<T> w)
        {
            // A null wrapper converts to default(T) rather than throwing.
            return w == null ? default(T) : w.Member;
        }

        public override string ToString()
        {
            //Check for Translatable Support
            var ts = Member as ITranslateSupport;
            if (ts != null)
            {
                var translatable = ts.ToTranslatableString();
                return LumosLIB.Tools.I18n.T._(translatable);
            }

            //Check if it has had a T (Translatable) ToString
            var tformattable = Member as IFormattable;
            string tstring;
            try
            {
                // The "T" format is tried only on IFormattable members; a FormatException or a
                // non-formattable member falls back to Member.ToString().
                tstring = tformattable?.ToString("T", CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                tstring = null;
            }
            tstring = tstring ?? Member.ToString();
            return LumosLIB.Tools.I18n.T._(tstring);
        }
    }
}
