/*
 * Stores a fanned value: an ordered row of at least two slots of T, each holding either a
 * converted value or, in a parallel string array, a parameter expression, joined by an operator
 * string. The constructor fills the slots cyclically from the creation context and judges validity
 * from the operator and the part count. FanningValuesInternal is the single place that swaps the
 * slot array, and it resizes the parameter array to match. Equality, hashing and text all read
 * both arrays through FanningValues. SetBaseValue and the Inject/Extract helpers let subclasses
 * that implement ILumosValue pass base values and sub values through to each slot's own
 * ILumosValue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.PropertyType;
using Lumos.GUI.UICustomization;

namespace LumosLIB.Kernel.Scene.Fanning
{
    [Serializable]
    public abstract class AbstractFannedValueContainer<T> : IFannedValueContainer
    {
        private static readonly ILumosLog log = LumosLogger.getInstance("LumosLIB.Kernel.Scene.Fanning.AbstractFannedValueContainer");
        /// <summary>
        /// When false, isInRange returns null without calling the two comparison hooks below.
        /// </summary>
        protected abstract bool RangeCompareSupported { get; }
        /// <summary>
        /// isInRange treats a true result as the value lying below the lower bound, so out of
        /// range; isGreaterThen plays the same role for the upper bound.
        /// </summary>
        protected abstract bool isLowerThen(T LB);
        protected abstract bool isGreaterThen(T HB);

        /// <summary>
        /// Process-wide switch read by InjectNumericFannedValue: when true, the slot count follows
        /// the incoming value's length and can shrink, and on a shrink slots are matched by sub
        /// value; when false, the slot count only grows.
        /// </summary>
        public static bool USE_SUB_VALUE_LTP = false;

        /// <summary>
        /// Parallel to the slot array: a non-null entry marks its slot as a parameter, and that
        /// text replaces the slot's value in FanningValues and ToString. Its length normally
        /// matches the slot array, but SetBaseValue can swap in another container's array.
        /// </summary>
        private string[] _parameterValues;

        public bool HasParameter
        {
            // NullToEmpty guards against a null array, so having no parameters yields false.
            get { return LumosTools.NullToEmpty(_parameterValues).Any(p => p != null); }
        }

        /// <summary>
        /// convert turns one context part into a T; an exception thrown by it is caught below and
        /// marks the container invalid instead of propagating.
        /// </summary>
        protected AbstractFannedValueContainer(FannedValueCreationContext ctx, Func<object,FannedValueCreationContext,T> convert)
        {
            Operator = ctx.Operator ?? string.Empty;
            ValueType = ctx.ValueType;

            //always create minimum 2 element list, because there might be the requierement to add more values
            FanningValuesInternal = new T[Math.Max(2,ctx.Parts.Length)];

            // With no parts at all, the two default slots stay empty and isValid keeps its default
            // of false.
            if (ctx.Parts.Length >= 1)
            {
                isValid = true;
                try
                {
                    // Slots are filled cyclically from the parts: a single part fills both slots
                    // of the two-slot minimum, and parts [a,b,c] fill three slots in order.
                    // _parameterValues already exists at this point because the
                    // FanningValuesInternal setter allocated it.
                    for (int i = 0; i < Values.Length; ++i)
                    {
                        object val = ctx.Parts[i % ctx.Parts.Length];
                        // A part recognised as a parameter is stored as text and its slot keeps
                        // default(T); otherwise convert produces the slot value.
                        string parameter = getFormatedParameter(val);
                        if (string.IsNullOrEmpty(parameter))
                            Values[i] = convert(val, ctx);
                        else
                            _parameterValues[i] = parameter;
                    }
                    // An empty operator means a single plain value, so exactly one part is valid;
                    // any operator needs at least two parts. This check runs only if no conversion
                    // threw.
                    if (Operator.Equals(string.Empty))
                        isValid = ctx.Parts.Length == 1;
                    else
                        isValid = ctx.Parts.Length > 1;
                }
                catch
                {
                    isValid = false;
                }

            }
        }

        private T[] _fanningValuesArray;
        /// <summary>
        /// Every assignment reallocates _parameterValues to the new length and copies the leading
        /// entries, so shrinking drops trailing parameters and growing pads with null.
        /// </summary>
        private T[] FanningValuesInternal
        {
            get
            {
                return _fanningValuesArray;
            }
            set { 
                _fanningValuesArray = value;

                var oldParameterValues = _parameterValues;

                this._parameterValues = new string[value.Length];

                if(oldParameterValues != null)
                    Array.Copy(oldParameterValues,this._parameterValues,Math.Min(oldParameterValues.Length,this._parameterValues.Length));
                
            }
        }

        /// <summary>
        /// Assigned only by the constructor.
        /// </summary>
        public bool isValid { get; private set; }

        public Type FanningValuesType
        {
            get { return typeof(T); }
        }

        public object[] FanningValues
        {
            get {
                return GetFanningValues(c => c);
            }
        }



        /// <summary>
        /// Builds the public view slot by slot: the parameter text where one exists, otherwise the
        /// value passed through preprocessForValue. ElementAtOrDefault tolerates a parameter array
        /// shorter than the slot array, which SetBaseValue can leave behind.
        /// </summary>
        protected object[] GetFanningValues(Func<T,T> preprocessForValue)
        {
            var ar = FanningValuesInternal;

            object[] ret = new object[ar.Length];

            for (int i = 0; i < ar.Length; i++)
            {
                ret[i] = _parameterValues.ElementAtOrDefault(i);
                if (ret[i] == null)
                    ret[i] = preprocessForValue(ar[i]);
            }
            return ret;
        }

        public T[] Values
        {
            get
            {
                return FanningValuesInternal;
            }
        }

        public string Operator { get; protected set; }
        public EUiValueType ValueType { get; private set; }

        /// <summary>
        /// The last slot is the high bound and the first is the low bound; the two-slot minimum
        /// guarantees both exist.
        /// </summary>
        public T HB
        {
            get { return Values[Values.Length - 1];}
            set { Values[Values.Length - 1] = value; }
        }

        public T LB
        {
            get { return Values[0]; }
            set { Values[0] = value; }
        }

        public sealed override string ToString()
        {
            return ToString(ToString);
        }

        /// <summary>
        /// When Same reports the entries alike, one value is shown, preferring the first
        /// parameter's text. Otherwise every entry is joined with the operator, surrounded by
        /// spaces, as separator. Only entries whose runtime type is exactly T go through del;
        /// parameter strings are used as they are.
        /// </summary>
        protected string ToString(Func<T,string> del)
        {
            string ret = "";
            object[] values = FanningValues;
            if (values.Same())
                ret = _parameterValues[0] ?? del(Values[0]);
            else
                ret = LumosTools.Implode(values.Select(v => v.GetType() == typeof(T) ? del((T)v) : v),
                    " " + Operator + " ", false);
            return ret;
        }

        protected virtual string ToString(T value)
        {
            return value.ToString();
        }

        /// <summary>
        /// Either bound may be null to leave that side open. Any parameter slot makes the answer
        /// true, because a parameter slot holds no value to compare. Without range support the
        /// answer is null; otherwise it is true only when no value is below lb and none is above
        /// hb.
        /// </summary>
        public virtual bool? isInRange(object lb, object hb)
        {
            if (lb != null && !(lb is T))
                throw new ArgumentException("LB must be of Type " + FanningValuesType, "LB");
            if (hb != null && !(hb is T))
                throw new ArgumentException("HB must be of Type " + FanningValuesType, "HB");

            //abort if at least one part is a Parameter
            if (!_parameterValues.All(s => string.IsNullOrEmpty(s)))
                return true;

            if (!RangeCompareSupported)
                return null;
            return (lb == null || !isLowerThen((T)lb)) && (hb == null || !isGreaterThen((T)hb));

        }

        /// <summary>
        /// Returns the original string when it looks like a parameter, otherwise null; non-strings
        /// and any exception, which is logged at debug level, also give null.
        /// </summary>
        private string getFormatedParameter(object value)
        {
            try
            {
                if (value is string)
                {
                    string strValue = value as string;
                    string ops = null;
                    // A string containing a space and a colon carries a trailing formula: for
                    // example, "p q:+1}" yields ops "+1" and the rebuilt text "p q}", which is
                    // what the regex then checks. Too few tokens cause an index error that the
                    // outer catch handles.
                    if (strValue.Contains(" ") && strValue.Contains(":"))
                    {
                        //special usages
                        string[] strings = strValue.Split(' ');
                        string[] strings2 = strings[1].Split(':');
                        ops = strings2[1].Replace("}", "");
                        value = string.Format("{0} {1}{2}", strings[0], strings2[0], "}");

                        //test OPS
                        Dictionary<string, double> variables = new Dictionary<string, double>();
                        variables.Add("x", 1);
                        variables.Add("COUNT", 1);

                        // The formula is trial-evaluated as "x" followed by the formula, with x
                        // and COUNT both set to 1; if the engine rejects it, the string is not
                        // treated as a parameter.
                        Jace.CalculationEngine ce = new Jace.CalculationEngine();
                        try
                        {
                            double result = ce.Calculate("x" + ops, variables);
                        }
                        catch (Exception)
                        {
                            return null;
                        }



                    }

                    Regex r = new Regex(LumosTools.PARAMETER_REGEX, RegexOptions.IgnoreCase);

                    // On a match, the full input, formula included, is returned rather than the
                    // rebuilt text.
                    Match m = r.Match((string)value);
                    if (m.Success)
                        return strValue;

                }
            }
            catch (Exception e)
            {
                log.Debug("Exception in getFormatedParameter: {0}", e, e.Message);
            }
            return null;
        }

        /// <summary>
        /// Any IFannedValueContainer can match, whatever its element type, when operator,
        /// FanningValues content and validity all agree; GetHashCode uses only the first two, which
        /// keeps it consistent with this.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj is IFannedValueContainer)
            {
                IFannedValueContainer other = (IFannedValueContainer)obj;
                bool ret = Equals(other.Operator, Operator) &&
                     LumosTools.EqualsContent(other.FanningValues, FanningValues, null);
                ret &= isValid == other.isValid;
                return ret;
            }
            else
                return false;
        }


        public override int GetHashCode()
        {
            return LumosTools.CalculateHash(Operator, FanningValues);
        }




        /// <summary>
        /// Always returns false, whatever is passed.
        /// </summary>
        protected bool EqualsBaseValue(ILumosValue baseValue)
        {
            return false;
        }

        /// <summary>
        /// With another container of the same type, this value adopts its operator, parameters and
        /// length, then sets each slot's base value from the matching slot. An opposite operator
        /// reverses the other values and parameters instead of replacing the operator. Any other
        /// base value is passed to every slot.
        /// </summary>
        protected bool SetBaseValue(ILumosValue baseValue)
        {
            bool ret = false;

            AbstractFannedValueContainer<T> other = baseValue as AbstractFannedValueContainer<T>;

            if (other != null)
            {
                // Setting per-slot base values needs T itself to be an ILumosValue; otherwise
                // nothing is changed.
                if (!typeof(T).implementsInterface<ILumosValue>())
                    return false;

                int leng = Math.Max(other.Values.Length, 2);


                // Set when the operator is replaced; each slot is then cloned before its base
                // value is set, so the value lands on a fresh copy rather than on the instance the
                // slot held.
                bool first = false;


                T[] otherValues = other.Values;
                string[] otherParameters = other._parameterValues;


                if (FanningOperatorConstants.IsOppositeOf(Operator,other.Operator))
                {
                    otherValues = otherValues.Reverse().ToArray();
                    otherParameters = otherParameters.Reverse().ToArray();
                }
                else if(other.Operator != Operator)
                {
                    Operator = other.Operator;
                    first = true;
                }

                // The other container's parameter array is taken as it is; its length can differ
                // from this slot count until a resize below reallocates it.
                if (!LumosTools.EqualsContent(this._parameterValues, otherParameters, null))
                {
                    this._parameterValues = otherParameters;
                }

                // Resizing fills the new slots cyclically from the old ones and clones past the
                // old end: [A,B] growing to 3 becomes [A,B,clone of A]. The setter also
                // reallocates the parameters just adopted, keeping the first leng of them.
                if (Values.Length != leng)
                {

                    var arrayToCheck = FanningValuesInternal;


                    FanningValuesInternal = new T[leng];

                    for (int i = 0; i < leng; ++i)
                    {
                        T value = arrayToCheck[i%arrayToCheck.Length];

                        //if not in array, check by Clone
                        if (i >= arrayToCheck.Length)
                            value = (T)((ILumosValue) value).Clone();

                        Values[i] = value;
                    
                    }

                    // Old slots whose base value equals the other's values, in order, are then
                    // moved to the front: old [A,B,C], with B matching other[0] and C matching
                    // other[1], puts B and C in slots 0 and 1. The old index always advances; the
                    // other and target indexes advance only on a match.
                    for (int i = 0, l = 0, r = 0; i < arrayToCheck.Length && l < otherValues.Length && r < Values.Length;)
                    {
                        ILumosValue value = (ILumosValue) arrayToCheck[i];
                        ILumosValue otherValue = (ILumosValue)otherValues[l];

                        if (value.EqualsBaseValue(otherValue))
                        {
                            Values[r] = (T) value;
                            r++;
                            l++;
                        }
                        i++;
                    }
                }

                // The slot count now equals leng, so slot i takes the other's value i, wrapping
                // when the other has fewer values; those values were reversed earlier if the
                // operators are opposite.
                for (int i = 0; i < leng; ++i)
                {
                    T otherValue = otherValues[i % otherValues.Length];

                    if (first)
                    {
                        Values[i % Values.Length] = (T) ((ILumosValue) Values[i % Values.Length]).Clone();
                    }

                    ((ILumosValue)Values[i % Values.Length]).SetBaseValue((ILumosValue)otherValue);

                }
                ret = true;
            }
            else
            {
                // A base value that is not a container of the same type goes to every ILumosValue
                // slot; the result is true if any slot accepted it.
                Values.OfType<ILumosValue>().ForEach(c => { ret |= c.SetBaseValue(baseValue); },false);
            }


            // If all entries end up alike, the value collapses to unfanned: the operator is
            // cleared and at most two slots are kept.
            if (ret && FanningValues.Same())
            {
                Operator = string.Empty;
                if(FanningValues.Length > 2)
                    FanningValuesInternal = Values.Take(2).ToArray();
            }

            return ret;

        }

        /// <summary>
        /// Sets the named sub value on every ILumosValue slot; returns true if any slot accepted
        /// it.
        /// </summary>
        protected bool InjectObjectValue(object value, string subName)
        {
            bool ret = false;
            Values.OfType<ILumosValue>().ForEach(c => { ret |= c.SetSubValue(subName, value); },false);
            return ret;
        }

        protected bool InjectNullValue(String subName)
        {
            return InjectObjectValue(null, subName);
        }

        /// <summary>
        /// Returns false unless T is an ILumosValue and value is a NumericFannedValue; past those
        /// checks it always returns true.
        /// </summary>
        protected bool InjectNumericFannedValue(object value, string subName)
        {
            if (!typeof(T).implementsInterface<ILumosValue>())
                return false;

            NumericFannedValue otherValue = value as NumericFannedValue;

            if (otherValue == null)
                return false;

            // With the switch off, the slot count never shrinks: 4 slots and 2 incoming values
            // stay at 4. With it on, the count follows the incoming length with a minimum of 2, so
            // the same case gives 2.
            int leng = USE_SUB_VALUE_LTP?Math.Max(otherValue.Values.Length,2):Math.Max(Math.Max(otherValue.Values.Length,Values.Length), 2);


            bool first = false;

            double[] otherValues = otherValue.Values;


            // An unfanned container adopts the incoming operator and clones its slots before
            // writing. A fanned one keeps its own operator and reverses the incoming values only
            // when the operators are opposite.
            if (Operator == string.Empty && otherValue.Operator != Operator)
            {
                Operator = otherValue.Operator;
                first = true;
            }
            else if(FanningOperatorConstants.IsOppositeOf(Operator,otherValue.Operator))
            {
                otherValues = otherValues.Reverse().ToArray();
            }

            // Slots added past the old end are fresh New() instances, not clones.
            if ((!USE_SUB_VALUE_LTP && Values.Length < leng) || (USE_SUB_VALUE_LTP && Values.Length != leng))
            {

                var arrayToCheck = FanningValuesInternal;


                FanningValuesInternal = new T[leng];

                for (int i = 0; i < leng; ++i)
                {
                    T value1 = arrayToCheck[i%arrayToCheck.Length];

                    //if not in array, create a new one
                    if (i >= arrayToCheck.Length)
                        value1 = (T)((ILumosValue)value1).New();

                    Values[i] = value1;

                }

                //try to map values if existing with ltp
                if (USE_SUB_VALUE_LTP)
                {
                    // Only when shrinking, old slots whose sub value equals the incoming numbers,
                    // in order, are moved to the front. Equals compares against a boxed double, so
                    // a sub value of another numeric type never matches.
                    if (arrayToCheck.Length > leng)
                    {

                        for (int i = 0, l = 0, r = 0; i < arrayToCheck.Length && l < otherValues.Length && r < Values.Length; )
                        {
                            ILumosValue value1 = (ILumosValue) arrayToCheck[i];
                            double otherValue1 = otherValues[l];

                            if (Equals(value1.GetSubValue(subName), otherValue1))
                            {
                                Values[r] = (T)value1;
                                r++;
                                l++;
                            }
                            i++;
                        }
                    }
                }
            }

            // Incoming numbers are written cyclically: 4 slots with incoming [10, 20] receive 10,
            // 20, 10, 20.
            for (int i = 0; i < leng; ++i)
            {
                double otherValue1 = otherValues[i % otherValues.Length];

                if (first)
                {
                    Values[i % Values.Length] = (T)((ILumosValue) Values[i % Values.Length]).Clone();
                }

                ((ILumosValue)Values[i % Values.Length]).SetSubValue(subName, otherValue1);

            }

            return true;
        }


        /// <summary>
        /// Returns the first non-null sub value among the slots, or null if there is none.
        /// </summary>
        protected object ExtractFirstValue(string subName)
        {
            return
                Values.OfType<ILumosValue>()
                      .Select(c => c.GetSubValue(subName))
                      .NotNull().FirstOrDefault();
        }

        protected NumericFannedValue ExtractNumericFannedValue(String subName)
        {

            var values =
                Values.OfType<ILumosValue>()
                      .Select(c => c.GetSubValue(subName));
            // If no slot has a non-null sub value, there is nothing to report.
            if (values.NotNull().Empty())
                return null;


            List<object> otherValues = values.Distinct().ToList();



            // Differing sub values become a fanned numeric value that uses this container's
            // operator and every slot's value, duplicates included. Identical ones collapse to a
            // single unfanned part: [5,5] gives one part of 5, while [5,8] gives both parts under
            // the operator.
            FannedValueCreationContext ctx = otherValues.Count > 1 ? new FannedValueCreationContext(Operator, values.ToArray(), EUiValueType.Intensity) : new FannedValueCreationContext(string.Empty, otherValues.ToArray(), EUiValueType.Intensity);

            return new NumericFannedValue(ctx);
        }
    }
}
