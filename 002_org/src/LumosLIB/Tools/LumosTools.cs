/*
 * Collects stateless extension and helper methods used across the library: number and text
 * formatting, tolerant conversion of objects and user strings to numbers and booleans, deep
 * content equality, clamping and modular arithmetic, sequence and dictionary helpers, stream
 * reading, audio tag summaries, prime-weighted hashing, XML helpers and logging of nested IOError
 * trees. Most methods are independent, but many chain through one another, for example TryCompare
 * through TryConvertToDouble and TryConvertToBool, or ToArray through CopyStream. The only shared
 * state is the pair of loggers and PRECALC_PRIMES, which is filled once during type initialisation
 * and then read by CreatePrimes and the hash helpers. Iterator methods here run lazily, so their
 * argument checks and side effects happen only when the result is enumerated.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.DirectoryServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using System.Xml.Serialization;

using ID3TagLib;
using Jace;

using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;

using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.Resource;
using LumosPBO = org.symefen.lumos.Kernel;
using LumosProp = org.symefen.lumos.Kernel.PropertyType;


using Microsoft.Win32;


namespace LumosLIB.Tools
{
	public static partial class LumosTools
	{
		#region Fields

		/// <summary>
		/// Class-wide logger; Limit, ToCamelcase and the IOError sequence overload of Log write to
		/// it, whatever logger the caller passes.
		/// </summary>
		private static readonly ILumosLog log = LumosLogger.getInstance(typeof(LumosTools));

		/// <summary>
		/// Wraps the class logger in a SingleLogDecorator with ReLogCount set to uint.MaxValue;
		/// RuleOfThree sends its zero-width-range message through this one instead of the plain
		/// logger.
		/// </summary>
		private static readonly ILumosLog singleLog = new SingleLogDecorator(log) { ReLogCount = uint.MaxValue };

		/// <summary>
		/// Matches a whole string of the form "{token}" or "{token digits}", where the token
		/// contains no whitespace, for example "{Name}" or "{Name 3}"; IsParameter rewrites formula
		/// suffixes into this shape before matching.
		/// </summary>
		public static readonly string PARAMETER_REGEX = @"^\{([a-zA-Z\S]+|[a-zA-Z\S]+ \d+)\}$";

		/// <summary>
		/// Whole-string checks for digits with an optional sign; the unsigned form accepts only a
		/// leading plus, so "-0" fails it while "+7" passes.
		/// </summary>
		private static readonly Regex UINT_REGEX = new Regex(@"^[+]?\d+$", RegexOptions.Compiled);
		private static readonly Regex INT_REGEX = new Regex(@"^[+-]?\d+$", RegexOptions.Compiled);

		private static readonly bool PrintReferentialLog = false;

		/// <summary>
		/// IsNumeric(string) accepts a string if any pattern matches: an optional minus, digits,
		/// and at most one '.' or ',' separator with digits on at least one side. "-3", "1,5", ".5"
		/// and "5." pass; "+1", "1e3" and " 5" do not.
		/// </summary>
		private static readonly string[] DOUBLE_TEST_REGEX = new string[] { @"^-?[0-9]+$", @"^-?[0-9]+[\.,][0-9]*$", @"^-?[0-9]*[\.,][0-9]+$" };

		/// <summary>
		/// Built during static initialisation, while PRECALC_PRIMES is still null, so CreatePrimes
		/// yields 2 and then createAdditionalPrimes from 3.
		/// </summary>
		private static readonly List<int> PRECALC_PRIMES = LumosTools.CreatePrimes().Take(10000).ToList();

		/// <summary>
		/// Unit names for FormatBytes, each one 1024 times the previous; the last entry is the cap,
		/// so larger values stay in that unit with a bigger number.
		/// </summary>
		private static readonly string[] BINARY_FORMATS = { "B", "kB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

		/// <summary>
		/// Word suffixes for FormatDecimal, each 1000 times the previous, starting at thousand.
		/// </summary>
		private static readonly string[] DECIMAL_FORMATS = { "thousand", "million", "billion", "trillion", "quadrillion", "quintillion", "sextillion" };

		/// <summary>
		/// Chooses what ObjectToString returns when the value is null or its ToString gives null:
		/// null, an empty string, or the text "null".
		/// </summary>
		public enum EStringBehavior
		{
			NULL,
			EMPTY,
			NULL_STRING
		}

		/// <summary>
		/// EXCEPTION makes RuleOfThree throw for inputs outside the input range; TRIM clamps them
		/// to the output bound instead.
		/// </summary>
		public enum ERuleOfThreeBehavior
		{
			EXCEPTION,
			TRIM
		}

		/// <summary>
		/// Tells ToListIfRequired and ToHashSetIfRequired what to return for a null source: null, a
		/// new empty collection, or an ArgumentNullException.
		/// </summary>
		public enum EToCollectionBehaviour
		{
			NULL,
			EMPTY,
			THROW
		}
		#endregion

		#region string format tools

		/// <summary>
		/// Divides by 1024 until the value is below 1024 or the last unit is reached, then prints
		/// two decimals; 1536 gives "1.50 kB". Values below 1024, negatives included, stay in "B".
		/// </summary>
		public static string FormatBytes(this double bytes, IFormatProvider p = null)
		{
			int i;
			for (i = 0; bytes >= 1024 && i < BINARY_FORMATS.Length - 1; ++i)
				bytes /= 1024;

			return string.Format(p ?? CultureInfo.InvariantCulture, "{0:0.00} {1}", bytes, BINARY_FORMATS[i]);
		}

		/// <summary>
		/// Values below 10000 are printed unscaled with the default "{0}" format; from 10000 on,
		/// the value is divided by 1000 per step and given a word suffix with two decimals, so
		/// 12345 gives "12.35 thousand".
		/// </summary>
		public static string FormatDecimal(this double input, IFormatProvider fp = null)
		{
			if (input < 10000) return string.Format(fp ?? CultureInfo.InvariantCulture, "{0}", input);

			// Starts at -1 because the first division already corresponds to index 0, "thousand";
			// input is at least 10000 here, so the loop runs at least once and i is never left at
			// -1.
			int i = -1;

			for (; input >= 1000 && i < DECIMAL_FORMATS.Length - 1; ++i)
				input /= 1000;

			return string.Format(fp ?? CultureInfo.InvariantCulture, "{0:0.00} {1}", input, DECIMAL_FORMATS[i]);
		}

		/// <summary>
		/// Expects a value already in percent, not a fraction: 12.34 gives "12.3%", 0.5 gives
		/// "0.5%".
		/// </summary>
		public static string FormatPercentage(this double percent, IFormatProvider p = null)
		{
			return string.Format(p ?? CultureInfo.InvariantCulture, "{0:0.0}%", percent);
		}

		/// <summary>
		/// Builds English ordinals; zero and negatives throw. Examples: 1 gives "1st", 22 gives
		/// "22nd", 113 gives "113th".
		/// </summary>
		public static string FormatOrdinal(this Int32 number)
		{
			if (number <= 0) throw new ArgumentOutOfRangeException("number");

			// 11, 12 and 13 (and 111, 212 and so on) take "th" even though their last digit is 1,
			// 2 or 3.
			if (number % 100 >= 11 && number % 100 <= 13) return number + "th";

			switch (number % 10)
			{
				case 1:
					return number + "st";
				case 2:
					return number + "nd";
				case 3:
					return number + "rd";
				default:
					return number + "th";
			}
		}

		/// <summary>
		/// Splits by text elements rather than chars, so a surrogate pair or a letter with
		/// combining marks is never cut in half; "abcde" with 2 gives "ab", "cd", "e". Each chunk
		/// is built fully by String.Concat before the outer MoveNext runs, which the shared
		/// enumerator relies on.
		/// </summary>
		public static IEnumerable<String> Split(this String value, Int32 desiredLength)
		{
			TextElementEnumerator characters = StringInfo.GetTextElementEnumerator(value);
			while (characters.MoveNext())
				yield return String.Concat(Take(characters, desiredLength));
		}

		/// <summary>
		/// The enumerator is already positioned on the first element; each chunk leaves it on its
		/// own last element, so the caller's MoveNext moves to the next chunk's first element.
		/// </summary>
		private static IEnumerable<String> Take(TextElementEnumerator enumerator, Int32 count)
		{
			Int32 i = 0;
			while (i < count)
			{
				yield return (String)enumerator.Current;
				++i;
				if (i < count && !enumerator.MoveNext()) yield break;
			}
		}

		#endregion string format tools

		/// <summary>
		/// Runs the synchronous CopyStream on a thread-pool thread, so the progress callback is
		/// invoked from that thread and not from the caller's.
		/// </summary>
		public static Task<long> CopyStreamAsync(this Stream source, Stream destination, Int32 blockSize = 8192, Action<long> progressCallback = null)
		{
			return Task.Run(() => source.CopyStream(destination, blockSize, progressCallback));
		}

		/// <summary>
		/// Copies from the source's current position until Read returns 0 and returns the number of
		/// bytes written; neither stream is rewound, flushed or closed.
		/// </summary>
		public static long CopyStream(this Stream source, Stream destination, Int32 blockSize = 8192, Action<long> progressCallback = null)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (destination == null) throw new ArgumentNullException("destination");
			if (!source.CanRead) throw new ArgumentException("Source Stream is not Readable", "source");
			if (!destination.CanWrite) throw new ArgumentException("Destination Stream is not Writeable", "destination");

			// The block size is clamped to 1 KiB to 1 MiB, so 100 becomes 1024 and the default
			// 8192 stays as it is.
			blockSize = Limit(blockSize, 1024, 1024 * 1024);

			var buffer = new Byte[blockSize];
			var bytesRead = 0;
			long bytesTransferred = 0;

			// Writes exactly the count that Read returned, since a read may fill only part of the
			// buffer; the callback receives the running total, not the size of this block.
			while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
			{
				destination.Write(buffer, 0, bytesRead);
				bytesTransferred += bytesRead;
				if (progressCallback != null) progressCallback(bytesTransferred);
			}

			return bytesTransferred;
		}

		/// <summary>
		/// Case-insensitive membership test via EqualsIgnoreCase, so a null value matches a null
		/// element of the sequence.
		/// </summary>
		public static bool ContainsIgnoreCase(this IEnumerable<string> a, string value)
		{
			if (a == null) throw new ArgumentNullException("a");

			// A null sequence throws, but a null value is allowed and compared like any other.
			return a.Any(c => value.EqualsIgnoreCase(c));
		}

		/// <summary>
		/// Every listed substring must occur somewhere in the source, in any order and possibly
		/// overlapping; an empty or null list counts as satisfied.
		/// </summary>
		public static bool ContainsAll(this string source, IEnumerable<string> allTheSourceShouldContain, bool ignoreCase = false)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (Empty(allTheSourceShouldContain)) return true;
			if (!ignoreCase) return allTheSourceShouldContain.All(source.Contains);

			// Both sides are lower-cased with the invariant culture before the ordinal Contains,
			// so "ABC" contains "b" when ignoreCase is set.
			source = source.ToLowerInvariant();
			return allTheSourceShouldContain.Select(c => c.ToLowerInvariant()).All(source.Contains);
		}

		#region Equality

		/// <summary>
		/// Ordered, deep comparison of two collections; differing counts are rejected before any
		/// element is visited.
		/// </summary>
		public static bool EqualsContent(this ICollection a, ICollection b, IEqualityComparer comparer = null)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null || a.Count != b.Count) return false;

			return EqualsContentInternal(a, b, comparer);
		}

		/// <summary>
		/// Delegates to EqualsInternal, which picks the comparison by the runtime types, so
		/// dictionaries compare by key and strings as whole values even when passed as plain
		/// IEnumerable.
		/// </summary>
		public static bool EqualsContent(this IEnumerable a, IEnumerable b, IEqualityComparer comparer = null)
		{
			return EqualsInternal(a, b, comparer);
		}

		/// <summary>
		/// Walks both sequences in step and compares element pairs recursively; the trailing
		/// MoveNext makes a longer b unequal, so [1,2] and [1,2,3] differ.
		/// </summary>
		private static bool EqualsContentInternal(IEnumerable a, IEnumerable b, IEqualityComparer comparer = null)
		{
			var itB = b.GetEnumerator();
			try
			{
				foreach (var itemA in a)
				{
					if (!itB.MoveNext()) return false;

					object itemB = itB.Current;
					if (!LumosTools.EqualsInternal(itemA, itemB, comparer)) return false;
				}
				return !itB.MoveNext();
			}
			finally
			{
				var disposable = itB as IDisposable;
				if (disposable != null) disposable.Dispose();
			}
		}

		/// <summary>
		/// Order-independent comparison: with equal counts, each key of a must exist in b and map
		/// to a deeply equal value, which is enough for the reverse direction too.
		/// </summary>
		public static bool EqualsContent(this IDictionary a, IDictionary b, IEqualityComparer comparer = null)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null || a.Count != b.Count) return false;

			var itA = a.GetEnumerator();
			try
			{
				while (itA.MoveNext())
				{
					if (!b.Contains(itA.Key)) return false; //keys in a are not contained in b => a doesn't contain same keys as b
					object valA = itA.Value;
					object valB = b[itA.Key];
					if (!LumosTools.EqualsInternal(valA, valB, comparer)) return false; //keys in a are not associated to same values as in b
				}
			}
			finally
			{
				var disposable = itA as IDisposable;
				if (disposable != null) disposable.Dispose();
			}

			return true;
		}

		/// <summary>
		/// Dispatches on runtime types in a fixed order: dictionaries first, then strings, then
		/// collections, then other enumerables, then plain equality. Strings must come before the
		/// collection checks because a string is IEnumerable and would otherwise be compared char
		/// by char. The comparer is used only for strings and plain leaf values, never on
		/// containers.
		/// </summary>
		private static bool EqualsInternal(object oa, object ob, IEqualityComparer comparer)
		{
			if (oa == null && ob == null) return true;
			if (oa == null || ob == null) return false;

			IDictionary dictA = oa as IDictionary;
			IDictionary dictB = ob as IDictionary;
			if (dictA != null && dictB != null) return LumosTools.EqualsContent(dictA, dictB, comparer);

			string strA = oa as string;
			string strB = ob as string;
			if (strA != null && strB != null) return (comparer != null) ? comparer.Equals(strA, strB) : strA.Equals(strB);

			ICollection collA = oa as ICollection;
			ICollection collB = ob as ICollection;
			if (collA != null && collB != null) return LumosTools.EqualsContent(collA, collB, comparer);

			IEnumerable enumA = oa as IEnumerable;
			IEnumerable enumB = ob as IEnumerable;
			if (enumA != null && enumB != null) return LumosTools.EqualsContentInternal(enumA, enumB, comparer);

			// Leaf case: the comparer if given, else the object's own Equals; mixed pairs such as
			// a dictionary against a list also end here.
			return (comparer != null) ? comparer.Equals(oa, ob) : oa.Equals(ob);
		}

		/// <summary>
		/// Keeps the first item of each key, with the groups in order of first appearance; GroupBy
		/// buffers the whole source before yielding anything.
		/// </summary>
		public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> items, Func<T, TKey> property)
		{
			return items.GroupBy(property).Select(x => x.First());
		}
		#endregion Equality

		#region Comparison

		/// <summary>
		/// Inclusive at both ends; with min greater than max no value lies between.
		/// </summary>
		public static bool Between(this double value, double min, double max)
		{
			return value >= min && value <= max;
		}

		public static bool Between(this int value, int min, int max)
		{
			return value >= min && value <= max;
		}

		public static bool Between(this long value, long min, long max)
		{
			return value >= min && value <= max;
		}

		public static bool Between(this ushort value, ushort min, ushort max)
		{
			return value >= min && value <= max;
		}

		/// <summary>
		/// Tries numeric comparison first, then boolean, then IComparable, stopping at the first
		/// that applies; val is only meaningful when true is returned. For example "10" against 9
		/// compares as 10 against 9 numerically, not as text.
		/// </summary>
		public static bool TryCompare(object a, object b, out int val)
		{
			val = 0;
			if (a == null || b == null) return false;
			double da, db;
			// Booleans also convert to double (true as 1), so true against 0 is settled here,
			// before the boolean branch is reached.
			if (TryConvertToDouble(a, out da) && TryConvertToDouble(b, out db))
			{
				val = da.CompareTo(db);
				return true;
			}

			bool ba, bb;
			if (TryConvertToBool(a, out ba) && TryConvertToBool(b, out bb))
			{
				val = ba.CompareTo(bb);
				return true;
			}

			// CompareTo across unrelated types usually throws ArgumentException; that is caught
			// and reported as not comparable.
			if (a is IComparable && b is IComparable)
			{
				try
				{
					val = ((IComparable)a).CompareTo(b);
				}
				catch
				{
					return false;
				}
				return true;
			}

			return false;
		}

		#endregion Comparison

		#region String_Compare

		/// <summary>
		/// Uses the invariant culture for case folding; the result for two nulls can be chosen by
		/// the caller.
		/// </summary>
		public static bool EqualsIgnoreCase(this string a, string b, bool returnValueOnBothNull = true)
		{
			if (a == null && b == null) return returnValueOnBothNull;
			if (a == null || b == null) return false;
			return a.Equals(b, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// A null needle throws while a null haystack returns false; an empty needle matches any
		/// non-null string.
		/// </summary>
		public static bool ContainsIgnoreCase(this string a, string b)
		{
			if (b == null) throw new ArgumentNullException("b");

			if (a == null) return false;
			if (b.Length == 0) return true;

			a = a.ToLowerInvariant();
			b = b.ToLowerInvariant();

			return a.Contains(b);
		}

		/// <summary>
		/// Removes every non-empty text to ignore from both strings, then compares what remains;
		/// "a-b" and "ab" are equal when "-" is ignored. Each text is removed in one pass, so
		/// removing "ab" from "aabb" leaves "ab".
		/// </summary>
		public static bool EqualsIgnoreText(this string a, string b, params string[] txtToIgnore)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;

			if (txtToIgnore != null && txtToIgnore.Length > 0 && txtToIgnore.NotNullOrEmpty().NotEmpty())
			{
				StringBuilder sba = new StringBuilder(a),
					sbb = new StringBuilder(b);
				// Texts are removed one after another, so removing an earlier text can create or
				// destroy occurrences of a later one.
				foreach (string txt in txtToIgnore.NotNullOrEmpty())
				{
					sba.Replace(txt, string.Empty);
					sbb.Replace(txt, string.Empty);
				}

				// Both capacities are raised to the same value so that differing capacities cannot
				// make otherwise identical contents compare unequal.
				if (sba.Capacity != sbb.Capacity) sba.Capacity = sbb.Capacity = Math.Max(sba.Capacity, sbb.Capacity);
				return sba.Equals(sbb);
			}

			return a.Equals(b);
		}

		/// <summary>
		/// True if a equals any of the values; a null a throws, and a null or empty list gives
		/// false.
		/// </summary>
		public static bool EqualsOne<T>(this T a, params T[] values)
		{
			if (a == null) throw new ArgumentNullException("a");
			if (values.Empty()) return false;

			// Up to four values are checked in a plain backward loop with object.Equals; longer
			// lists go through LINQ Contains with the default comparer.
			switch (values.Length)
			{
				case 1:
				case 2:
				case 3:
				case 4:
					for (int i = values.Length - 1; i >= 0; --i)
						if (object.Equals(values[i], a)) return true;
					return false;

				default:
					return values.Contains(a);
			}
		}

		/// <summary>
		/// Case-insensitive form of EqualsOne for strings, using the invariant culture; a null
		/// value array gives false.
		/// </summary>
		public static bool EqualsOneIgnoreCase(this string a, params string[] values)
		{
			if (a == null) throw new ArgumentNullException("a");
			if (values == null) return false;

			return values.ContainsIgnoreCase(a);
		}

		#endregion String_Compare

		#region Referential_Compare

		/// <summary>
		/// Reference comparison: both operands are typed object, so == compares identity even for
		/// strings or boxed numbers, and two separately boxed 5s are not equal.
		/// </summary>
		public static bool EqualsReferential(object a, object b)
		{
			if (a == null && b == null) return true;
			if (a == null || b == null) return false;
			if (LumosTools.PrintReferentialLog && log.IsDebugEnabled//=======FOR_LOGGING
				&& a.GetType() != b.GetType()) log.Warn("Comparing different Types: {0} and {1}", a.GetType().Name, b.GetType().Name);//=======FOR_LOGGING
			return a == b;
		}

		#endregion Referential_Compare

		#region is_...

		/// <summary>
		/// Pattern test only; it does not parse, so "1,5" counts as numeric even where ',' is not
		/// the decimal separator.
		/// </summary>
		public static bool IsNumeric(this string test)
		{
			if (test == null) return false;
			return LumosTools.DOUBLE_TEST_REGEX.Any(c => Regex.IsMatch(test, c));
		}

		public static bool IsNumeric(object test)
		{
			if (test == null) return false;

			if (LumosTools.IsNumericPrimitive(test)) return true;
			if (test is LumosDouble) return true;
			// Types not in the primitive list, such as decimal, usually pass here through their
			// ToString text.
			if (LumosTools.IsNumeric(test.ToString())) return true;

			try
			{
				Convert.ToDouble(test, CultureInfo.InvariantCulture);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Covers the integer and floating types except decimal and char.
		/// </summary>
		private static bool IsNumericPrimitive(object test)
		{
			return test is double ||
				test is float ||
				test is int ||
				test is uint ||
				test is long ||
				test is ulong ||
				test is byte ||
				test is sbyte ||
				test is short ||
				test is ushort;
		}

		/// <summary>
		/// Bounds are inclusive; a value that looks numeric but does not convert to double gives
		/// false.
		/// </summary>
		public static bool IsNumeric(object test, double lBound, double hBound)
		{
			double d;
			if (IsNumeric(test) && TryConvertToDouble(test, out d)) return d.Between(lBound, hBound);
			return false;
		}

		/// <summary>
		/// Accepts strings like "{Name}" or "{Name 3}"; a form with a count formula such as "{Name
		/// 3:*2}" is accepted if "x*2" evaluates with x and COUNT set to 1. Non-strings and any
		/// exception during parsing or evaluation give false.
		/// </summary>
		public static bool IsParameter(object test)
		{
			try
			{
				if (test is string)
				{
					var s = test as string;

					String count = null;

					// Example "{Name 3:*2}": words[1] is "3:*2}", cv is ["3","*2}"], and count
					// becomes "*2", which is appended to "x" to form "x*2".
					if (s.Contains(" ") && s.Contains(":"))
					{
						String[] words = s.Split(' ');
						String[] cv = words[1].Split(':');
						count = cv[1].Replace("}", "");

						//check if count is valid formula
						Dictionary<String, double> vars = new Dictionary<string, double>();
						vars.Add("x", 1);
						vars.Add("COUNT", 1);

						CalculationEngine engine = new CalculationEngine();
						// The result is not used; the call only has to succeed, because an invalid
						// formula throws and the catch turns that into false.
						double value = engine.Calculate("x" + count, vars);

						// Rebuilds the string without the formula part, "{Name 3}" in the example,
						// so the common pattern below can validate it.
						test = String.Format("{0} {1}{2}", words[0], cv[0], "}");
					}

					// PARAMETER_REGEX is compiled again on each call.
					Regex rx = new Regex(LumosTools.PARAMETER_REGEX, RegexOptions.IgnoreCase);
					var result = rx.Match((string)test);
					return result.Success;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Strips the braces and splits on single spaces: "{Name}" gives the string "Name" and
		/// "{Name 2}" gives a Pair with 2 as UInt16; more parts give null. A second part that is
		/// not a UInt16 throws from Convert.ToUInt16.
		/// </summary>
		public static object GetParameterPairFromString(String parameter)
		{
			String[] split_pair = parameter.Trim(new Char[] { '{', '}' }).Split(' ');

			if (split_pair.Length == 1)
			{
				return split_pair[0];
			}
			else if (split_pair.Length == 2)
			{
				return new Pair<String, UInt16>(split_pair[0], Convert.ToUInt16(split_pair[1]));
			}
			else return null;
		}

		#endregion is_...

		#region Convert_Stuff

		/// <summary>
		/// Strings are returned as they are and other objects use ToString; the behaviour only
		/// applies when the value is null or ToString returns null.
		/// </summary>
		public static String ObjectToString(Object value, EStringBehavior behavior)
		{
			if (value != null)
			{
				var s = value as String ?? value.ToString();
				if (s != null) return s;
			}

			switch (behavior)
			{
				case EStringBehavior.NULL:
					return null;

				case EStringBehavior.EMPTY:
					return string.Empty;

				case EStringBehavior.NULL_STRING:
					return "null";

				default:
					return null;
			}
		}

		/// <summary>
		/// Null becomes an empty array rather than null; UTF8Encoding.GetBytes writes no byte-order
		/// mark.
		/// </summary>
		public static Byte[] String2Byte(String value)
		{
			if (value == null) return new Byte[0];
			return new UTF8Encoding().GetBytes(value);
		}

		/// <summary>
		/// Asymmetric with String2Byte: null stays null, while an empty array gives an empty
		/// string.
		/// </summary>
		public static String Byte2String(Byte[] value)
		{
			if (value == null) return null;
			if (value.Length == 0) return "";
			return new UTF8Encoding().GetString(value);
		}

		/// <summary>
		/// Null and empty strings fail without calling the converter.
		/// </summary>
		public static bool TryString2Int(this string value, out int i)
		{
			i = default(int);
			if (string.IsNullOrEmpty(value)) return false;

			return TryConvertToInt32(value, out i);
		}

		/// <summary>
		/// Strings are trimmed and must be an optional sign and digits only, so "1.5", "0x10" and
		/// "1e3" fail instead of being rounded or parsed. Non-strings go straight to
		/// Convert.ToInt32, which rounds doubles to even (2.5 gives 2, 3.5 gives 4). Overflow and
		/// unsupported types are caught and give false.
		/// </summary>
		public static bool TryConvertToInt32(object value, out int i)
		{
			i = default(int);
			if (value == null) return false;

			var s = value as string;
			if (s != null)
			{
				s = s.Trim();
				// The pattern check runs first so that Convert sees only plain integers;
				// out-of-range digit strings still throw inside Convert and are caught below.
				if (!LumosTools.INT_REGEX.IsMatch(s)) return false;
				value = s;
			}

			try
			{
				i = Convert.ToInt32(value);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static int? TryConvertToInt32(this object value)
		{
			int i;
			if (TryConvertToInt32(value, out i)) return i;
			return null;
		}

		/// <summary>
		/// Same flow as TryConvertToInt32, but the pattern rejects any minus sign, and a negative
		/// non-string value makes Convert.ToUInt32 throw, which yields false.
		/// </summary>
		public static bool TryConvertToUInt32(object value, out uint i)
		{
			i = default(uint);
			if (value == null) return false;

			var s = value as string;
			if (s != null)
			{
				s = s.Trim();
				if (!LumosTools.UINT_REGEX.IsMatch(s)) return false;
				value = s;
			}

			try
			{
				i = Convert.ToUInt32(value);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static uint? TryConvertToUInt32(object value)
		{
			uint i;
			if (LumosTools.TryConvertToUInt32(value, out i)) return i;
			return null;
		}

		/// <summary>
		/// Same flow as TryConvertToInt32 with the 64-bit range; "9223372036854775808" passes the
		/// pattern but overflows in Convert and gives false.
		/// </summary>
		public static bool TryConvertToInt64(object value, out long i)
		{
			i = default(long);
			if (value == null) return false;

			var s = value as string;
			if (s != null)
			{
				s = s.Trim();
				if (!LumosTools.INT_REGEX.IsMatch(s)) return false;
				value = s;
			}

			try
			{
				i = Convert.ToInt64(value);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static long? TryConvertToInt64(object value)
		{
			long i;
			if (LumosTools.TryConvertToInt64(value, out i)) return i;
			return null;
		}

		/// <summary>
		/// Unsigned 64-bit variant; a minus sign fails the pattern and negative numbers fail in
		/// Convert.
		/// </summary>
		public static bool TryConvertToUInt64(object value, out ulong i)
		{
			i = default(ulong);
			if (value == null) return false;

			var s = value as string;
			if (s != null)
			{
				s = s.Trim();
				if (!LumosTools.UINT_REGEX.IsMatch(s)) return false;
				value = s;
			}

			try
			{
				i = Convert.ToUInt64(value);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static ulong? TryConvertToUInt64(object value)
		{
			ulong i;
			if (LumosTools.TryConvertToUInt64(value, out i)) return i;
			return null;
		}

		/// <summary>
		/// Null and empty strings fail before any sanitising or converter hooks run.
		/// </summary>
		public static bool TryString2Double(this string value, out double d, IFormatProvider provider = null)
		{
			d = default(double);
			if (string.IsNullOrEmpty(value)) return false;

			return TryConvertToDouble(value, out d, provider);
		}

		public static double? TryConvertToDouble(object value, IFormatProvider provider = null)
		{
			double d;
			if (LumosTools.TryConvertToDouble(value, out d, provider)) return d;
			return null;
		}

		/// <summary>
		/// Returns a LumosDouble's MinValue when it has one; otherwise converts with the provider
		/// (invariant culture by default). Strings are passed through SanitizeDoubleInputString and
		/// then the provider's optional IParseConverter before parsing. On failure d is reset to 0
		/// and false is returned.
		/// </summary>
		public static bool TryConvertToDouble(this object value, out double d, IFormatProvider provider = null)
		{
			d = default(double);
			if (value == null) return false;

			// A LumosDouble without MinValue is not handled here and goes on to Convert, where it
			// succeeds only if it supports the conversion.
			if (value is LumosDouble && ((LumosDouble)value).MinValue.HasValue)
			{
				d = (double)((LumosDouble)value).MinValue.Value;
				return true;
			}

			if (provider == null) provider = CultureInfo.InvariantCulture;
			// The provider can supply an IParseConverter through GetFormat; with the invariant
			// culture this normally yields null and both hook calls are skipped.
			IParseConverter c = provider.GetFormat(typeof(IParseConverter)) as IParseConverter;

			var s = value as string;
			if (s != null)
			{
				// Sanitising happens before the converter's pre-processing, so the converter sees
				// the cleaned text.
				s = ShittyUserInputTools.SanitizeDoubleInputString(s);
				value = c != null ? c.PreProcessStringValue(s, provider) : s;
			}

			try
			{
				d = Convert.ToDouble(value, provider);
				if (c != null) d = c.PostProcessDoubleValue(d, provider);
				return true;
			}
			catch
			{
				// Reset because the post-processing hook or Convert may have assigned nothing
				// useful before throwing.
				d = default(double);
				return false;
			}
		}

		/// <summary>
		/// Null and empty strings fail before conversion.
		/// </summary>
		public static bool TryStringToByte(string value, out byte b)
		{
			b = default(byte);
			if (string.IsNullOrEmpty(value)) return false;

			return TryConvertToByte(value, out b);
		}

		/// <summary>
		/// Uses the signed pattern, so "-1" passes the pattern but Convert.ToByte throws and false
		/// is returned; "256" fails the same way.
		/// </summary>
		public static bool TryConvertToByte(object value, out byte b)
		{
			b = default(byte);
			if (value == null) return false;

			var s = value as string;
			if (s != null)
			{
				s = s.Trim();
				if (!LumosTools.INT_REGEX.IsMatch(s)) return false;
				value = s;
			}

			try
			{
				b = Convert.ToByte(value);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static byte? TryConvertToByte(object value)
		{
			byte d;
			if (LumosTools.TryConvertToByte(value, out d)) return d;
			return null;
		}

		/// <summary>
		/// Accepts English and German words and 0/1, trimmed and case-insensitive; " YES " gives
		/// true, "2" gives false with a return value of false.
		/// </summary>
		public static bool TryString2Bool(this string value, out bool b)
		{
			b = false;
			if (string.IsNullOrEmpty(value)) return false;

			// The case labels are all lower-case, so lowering the input before the switch is what
			// makes matching case-insensitive.
			switch (value.Trim().ToLowerInvariant())
			{
				case "true":
				case "wahr":
				case "ja":
				case "1":
				case "yes":
				case "on":
					b = true;
					return true;

				case "false":
				case "falsch":
				case "nein":
				case "0":
				case "no":
				case "off":
					b = false;
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Handles bool and LumosBoolean directly; strings and built-in numeric types go through
		/// the word list, so only 0 and 1 are accepted for numbers and 2 fails. Other IConvertible
		/// values such as decimal go to Convert.ToBoolean, where any non-zero decimal is true.
		/// </summary>
		public static bool TryConvertToBool(object value, out bool b)
		{
			b = false;
			if (value == null) return false;

			if (value is bool)
			{
				b = (bool)value;
				return true;
			}

			if (value is LumosBoolean)
			{
				b = (bool)(LumosBoolean)value;
				return true;
			}

			// Numbers are routed through their text so that 2 is rejected rather than becoming
			// true as Convert.ToBoolean would make it.
			if (value is string || LumosTools.IsNumericPrimitive(value)) return TryString2Bool(value.ToString(), out b);

			try
			{
				b = Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				return true;
			}
			catch {}

			return false;
		}

		public static bool? TryConvertToBool(object value)
		{
			bool b;
			if (TryConvertToBool(value, out b)) return b;
			return null;
		}

		#endregion

		#region Boundaries

		/// <summary>
		/// Clamps val into [min, max]: 15 with 0..10 gives 10 and -3 gives 0. With min greater than
		/// max the call is logged with the first ten stack lines and val is returned unchanged. The
		/// other overloads behave the same for their types.
		/// </summary>
		public static double Limit(this double val, double min, double max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		public static float Limit(this float val, float min, float max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		/// <summary>
		/// CopyStream relies on this overload to clamp its block size.
		/// </summary>
		public static int Limit(this int val, int min, int max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		public static uint Limit(this uint val, uint min, uint max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		public static long Limit(this long val, long min, long max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		public static ulong Limit(this ulong val, ulong min, ulong max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		public static short Limit(this short val, short min, short max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		public static ushort Limit(this ushort val, ushort min, ushort max)
		{
			if (min > max)
			{
				var stackTrace = new StackTrace(true).ToString();
				stackTrace = stackTrace.Split('\n').Take(10).Implode('\n');
				log.Error("Potential dangerous Access to Limit. min({1}) > max({2}): {0}", stackTrace, min, max);//=======FOR_LOGGING
				return val;
			}
			else if (val > max)
				return max;
			else if (val < min)
				return min;
			else
				return val;
		}

		/// <summary>
		/// Euclid's algorithm with a non-negative result: 12 and -18 step through (12,-18),
		/// (-18,12), (12,-6), (-6,0) and return 6. Both zero gives 0; a result of magnitude
		/// int.MinValue makes Math.Abs throw OverflowException.
		/// </summary>
		public static int GreatestCommonDivisor(int a, int b)
		{
			if (a == 0) return Math.Abs(b);
			if (b == 0) return Math.Abs(a);
			while (b != 0)
			{
				int tmp = a % b;
				a = b;
				b = tmp;
			}

			return Math.Abs(a);
		}

		/// <summary>
		/// Mathematical modulo with a result in [0, mod); mod of zero or below throws. Values
		/// already in range are returned directly.
		/// </summary>
		public static int Mod(this int val, int mod)
		{
			if (mod <= 0) throw new ArgumentException();
			if (val >= 0 && val < mod)
				return val;

			// C# % keeps the sign of the dividend, so -7 % 3 is -1 and adding 3 gives 2.
			var tmp = val % mod;
			if (tmp < 0) tmp += mod;
			return tmp;
		}

		/// <summary>
		/// Floating-point form of the same rule: -0.5 with mod 2 gives -0.5 from %, then 1.5.
		/// </summary>
		public static double Mod(this double val, double mod)
		{
			if (mod <= 0) throw new ArgumentException();
			if (val >= 0 && val < mod)
				return val;

			var tmp = val % mod;
			if (tmp < 0) tmp += mod;
			return tmp;
		}

		public static float Mod(this float val, float mod)
		{
			if (mod <= 0) throw new ArgumentException();
			if (val >= 0 && val < mod)
				return val;

			var tmp = val % mod;
			if (tmp < 0) tmp += mod;
			return tmp;
		}

		#endregion

		#region IEnumerable

		/// <summary>
		/// True if the source has more than count items. ICollection answers through Count; other
		/// sequences are enumerated only until count + 1 items are seen. Any negative count gives
		/// true, even for an empty source.
		/// </summary>
		public static bool MoreThen(this IEnumerable source, int count, bool considerNullEmpty = false)
		{
			if (source == null)
			{
				// With considerNullEmpty, null acts as an empty sequence, which has more than
				// count items only for a negative count.
				if (considerNullEmpty) return count < 0;
				else throw new ArgumentNullException("source");
			}
			if (count < 0) return true;
			ICollection coll = source as ICollection;
			if (coll != null) return coll.Count > count;
			long i = 0;
			foreach (var item in source)
				if (++i > count) return true;
			return false;
		}

		/// <summary>
		/// At least count items, expressed as more than count - 1; 0 gives true for any source,
		/// including an empty one.
		/// </summary>
		public static bool MoreThenOrEqual(this IEnumerable source, int count, bool considerNullEmpty = false)
		{
			return source.MoreThen(count - 1, considerNullEmpty);
		}

		/// <summary>
		/// Fewer than count items; LessThen(0) is false for every source.
		/// </summary>
		public static bool LessThen(this IEnumerable source, int count, bool considerNullEmpty = false)
		{
			return !source.MoreThenOrEqual(count, considerNullEmpty);
		}

		/// <summary>
		/// At most count items, the negation of MoreThen.
		/// </summary>
		public static bool LessThenOrEqual(this IEnumerable source, int count, bool considerNullEmpty = false)
		{
			return !source.MoreThen(count, considerNullEmpty);
		}

		/// <summary>
		/// Exact item count; a negative count is never matched. Non-collections are enumerated at
		/// most count + 1 times, so a long sequence stops early.
		/// </summary>
		public static bool Exactly(this IEnumerable source, int count, bool considerNullEmpty = false)
		{
			if (source == null)
			{
				if (considerNullEmpty) return count == 0;
				throw new ArgumentNullException("source");
			}
			if (count < 0) return false;
			ICollection coll = source as ICollection;
			if (coll != null) return coll.Count == count;
			long i = 0;
			foreach (var item in source)
			{
				if (++i > count) return false;
			}
			return i == count;
		}

		public static bool None<TSource>(this IEnumerable<TSource> source)
		{
			if (source == null) throw new ArgumentNullException("source");
			return !source.Any();
		}

		public static bool None<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (predicate == null) throw new ArgumentNullException("predicate");
			return !source.Any(predicate);
		}

		/// <summary>
		/// Null counts as empty. Collections use Count; other sequences are asked for one item
		/// only, so an infinite sequence is fine here.
		/// </summary>
		public static bool Empty(this IEnumerable source)
		{
			if (source == null) return true;
			ICollection coll = source as ICollection;
			if (coll != null) return coll.Count == 0;
			// convert enumerable to enumerator and
			// compare enumerator.MoveNext() to false
			// => if no enumerator => enumerable is empty
			foreach (var any in source) return false;
			return true;
		}

		public static bool NotEmpty(this IEnumerable source)
		{
			return !source.Empty();
		}

		#endregion IEnumerable

		#region String Manipulation

		/// <summary>
		/// Chunks the string by chars into pieces of count, the last piece holding the rest:
		/// "abcdefg" with 3 gives "abc", "def", "g", and "abcdef" gives "abc", "def". A null string
		/// yields nothing; a count of zero or below, or one not shorter than the string, yields the
		/// whole string once.
		/// </summary>
		public static IEnumerable<String> Cut(this String input, Int32 count)
		{
			if (input == null) yield break;
			if (count <= 0 || count >= input.Length)
			{
				yield return input;
			}
			else
			{
				var tmp = input;
				do
				{
					string s = tmp.Substring(0, count);
					tmp = tmp.Substring(count);
					yield return s;
				}
				while (tmp.Length > count);

				// The loop stops once at most count chars remain, so this last piece has between 1
				// and count chars.
				yield return tmp;
			}
		}

		/// <summary>
		/// Writes each int as four bytes, least significant first: 258 gives 2, 1, 0, 0. A null
		/// array gives an empty result.
		/// </summary>
		public static byte[] ToByteArray(params int[] ints)
		{
			List<byte> list = new List<byte>();
			foreach (int i in ints.NullToEmpty())
				for (int j = 0; j <= 24; j += 8)
					list.Add((byte)((i >> j) & 255));

			return list.ToArray();
		}

		public static String Implode<T>(this IEnumerable<T> source, char delim, bool appendDelimiterAtEnd = false)
		{
			return source.Implode(delim.ToString(), appendDelimiterAtEnd);
		}

		/// <summary>
		/// Joins items with the delimiter between them; null items print as "null", and a null
		/// source gives "". Example: 1, null, 3 with "," gives "1,null,3".
		/// </summary>
		public static String Implode<T>(this IEnumerable<T> source, string delim = null, bool appendDelimiterAtEnd = false)
		{
			StringBuilder sb = new StringBuilder();
			bool first = true;
			foreach (T item in source.NullToEmpty())
			{
				if (!first && !string.IsNullOrEmpty(delim))
					sb.Append(delim);
				// The cast to object lets a null check compile for any T; an item whose ToString
				// returns null also prints "null".
				sb.Append(((object)item != null ? item.ToString() : null) ?? "null");
				first = false;
			}

			// A trailing delimiter is added only if at least one item was written.
			if (appendDelimiterAtEnd && !first && !string.IsNullOrEmpty(delim))
				sb.Append(delim);

			return sb.ToString();
		}

		/// <summary>
		/// Uses IList.IndexOf when available; otherwise scans with object.Equals and returns -1 if
		/// not found, including for a null source.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> source, T item)
		{
			var list = source as IList<T>;
			if (list != null) return list.IndexOf(item);

			return source.IndexOf(c => Equals(c, item));
		}

		/// <summary>
		/// List&lt;T&gt; goes through FindIndex; other sequences are scanned in order and a null
		/// source gives -1.
		/// </summary>
		public static int IndexOf<T>(this IEnumerable<T> source, Predicate<T> predicate)
		{
			if (predicate == null) throw new ArgumentNullException("predicate");

			var ourList = source as List<T>;
			if (ourList != null) return ourList.FindIndex(predicate);

			int i = 0;
			foreach (T item in source.NullToEmpty())
				if (predicate(item)) return i;
				else ++i;
			return -1;
		}

		/// <summary>
		/// Only List&lt;T&gt; uses its own LastIndexOf here; other IList types reach the backward
		/// scan in the predicate overload.
		/// </summary>
		public static int LastIndexOf<T>(this IEnumerable<T> source, T item)
		{
			var list = source as List<T>;
			if (list != null) return list.LastIndexOf(item);

			return source.LastIndexOf(c => Equals(c, item));
		}

		/// <summary>
		/// Lists are searched from the end and stop at the first hit; other sequences must be
		/// walked fully, keeping the last matching position.
		/// </summary>
		public static int LastIndexOf<T>(this IEnumerable<T> source, Predicate<T> predicate)
		{
			if (predicate == null) throw new ArgumentNullException("predicate");

			var ourList = source as List<T>;
			if (ourList != null) return ourList.FindLastIndex(predicate);

			var ourList2 = source as IList<T>;
			if (ourList2 != null)
			{
				for (int i = ourList2.Count - 1; i >= 0; --i)
				{
					if (predicate(ourList2[i])) return i;
				}
				return -1;
			}

			int j = 0;
			int lastIdx = -1;
			foreach (T item in source.NullToEmpty())
			{
				if (predicate(item)) lastIdx = j;
				++j;
			}

			return lastIdx;
		}

		#endregion String Manipulation

		#region Array

		/// <summary>
		/// Runs each action; parallel mode gives no order and wraps failures in AggregateException,
		/// while sequential mode stops at the first exception and skips the remaining actions. A
		/// null source does nothing.
		/// </summary>
		public static void InvokeEach(this IEnumerable<Action> source, bool parallel = false)
		{
			if (source == null) return;

			if (parallel)
			{
				// ToArray copies the actions first, because Parallel.Invoke takes an array.
				Parallel.Invoke(source.ToArray());
			}
			else
			{
				var array = source as IList<Action>;
				if (array != null)
				{
					for (var i = 0; i < array.Count; ++i)
						array[i].Invoke();
				}
				else
				{
					foreach (var action in source)
						action.Invoke();
				}
			}
		}

		/// <summary>
		/// Returns whether any item was visited, so false means the source was null or empty. A
		/// null action throws even when the source is null.
		/// </summary>
		public static bool ForEach<T>(this IEnumerable<T> source, Action<T> action, bool parallel = false)
		{
			if (action == null) throw new ArgumentNullException("action");

			if (source == null) return false;

			if (parallel)
			{
				// The emptiness test starts the source before Parallel.ForEach walks it again, so
				// in parallel mode the source has to be enumerable more than once.
				bool hasItems = source.NotEmpty();

				if (hasItems)
					Parallel.ForEach(source, action);

				return hasItems;
			}

			var list = source as IList<T>;
			if (list != null)
			{
				if (list.Count == 0) return false;

				var ourList = list as List<T>;
				if (ourList != null) ourList.ForEach(action);
				else for (var i = 0; i < list.Count; ++i)
						action(list[i]);
				return true;
			}

			var ret = false;
			foreach (T item in source)
			{
				action(item);
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Calls the action on each item in order until it returns false; a null source does
		/// nothing.
		/// </summary>
		public static void ForEachBreak<T>(this IEnumerable<T> source, Func<T, bool> action)
		{
			if (action == null) throw new ArgumentNullException("action");

			var list = source as IList<T>;
			if (list != null)
			{
				for (var i = 0; i < list.Count; ++i)
					if (!action.Invoke(list[i]))
						break;
			}
			else if (source != null)
			{
				foreach (var item in source)
					if (!action.Invoke(item)) break;
			}
		}

		/// <summary>
		/// Fisher-Yates shuffle done in place on the given list, which is also returned; each index
		/// is drawn from four random bytes, rejecting the values that would favour small indexes.
		/// </summary>
		public static IList<T> Shuffle<T>(this IList<T> list)
		{
			RNGCryptoServiceProvider provider = new RNGCryptoServiceProvider();
			int n = list.Count;
			while (n > 1)
			{
				byte[] box = new byte[4];
				// The loop retries until the value is below the largest multiple of n, so every
				// remainder is equally likely. With n = 3 the limit is 3 × 1431655765 =
				// 4294967295, so only the single value UInt32.MaxValue is rejected.
				do provider.GetBytes(box);
				while (!(BitConverter.ToUInt32(box, 0) < (uint)n * (UInt32.MaxValue / (uint)n)));
				// k is in [0, n) and is swapped with the last unshuffled position n - 1, which the
				// decrement then excludes from later draws.
				int k = (int)(BitConverter.ToUInt32(box, 0) % (uint)n);
				n--;
				T value = list[k];
				list[k] = list[n];
				list[n] = value;
			}
			return list;
		}

		/// <summary>
		/// Yields ceil(Length / size) chunks as lazy Skip/Take views over the array: 7 items with
		/// size 3 give chunks of 3, 3 and 1. The array is read when each chunk is enumerated, not
		/// when it is yielded.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> Split<T>(this T[] array, int size)
		{
			for (var i = 0; i < (float)array.Length / size; i++)
			{
				yield return array.Skip(i * size).Take(size);
			}
		}

		/// <summary>
		/// Lets callers loop over a possibly null sequence without a separate check.
		/// </summary>
		public static IEnumerable<T> NullToEmpty<T>(this IEnumerable<T> source)
		{
			return source ?? Enumerable.Empty<T>();
		}

		/// <summary>
		/// Adds every item through the collection's own Add, so a set silently skips duplicates and
		/// a read-only collection throws partway.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> source, IEnumerable<T> range)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (range == null) throw new ArgumentNullException("range");

			range.ForEach<T>(source.Add);
		}

		public static IEnumerable<T> NotNull<T>(this IEnumerable<T> source)
		{
			if (source == null) throw new ArgumentNullException("source");

			// The cast to object allows the null test for unconstrained T; value-type items are
			// never filtered.
			return source.Where(c => (object)c != null);
		}

		public static IEnumerable<T> NotNull<T>(this IEnumerable<Nullable<T>> source) where T : struct
		{
			if (source == null) throw new ArgumentNullException("source");

			// Drops empty nullables and yields the wrapped values.
			return source.Where(c => c.HasValue).Select(c => c.Value);
		}

		public static IEnumerable<string> NotNullOrEmpty(this IEnumerable<string> source)
		{
			if (source == null) throw new ArgumentNullException("source");

			return source.Where(c => !string.IsNullOrEmpty(c));
		}

		/// <summary>
		/// Keeps only items whose runtime type is exactly T, so subclasses are dropped. Abstract
		/// classes and interfaces cannot be an exact runtime type, hence the empty result.
		/// </summary>
		public static IEnumerable<T> OfTypeExactly<T>(this IEnumerable source)
		{
			if (source == null) throw new ArgumentNullException("source");

			Type t = typeof(T);
			if (t.IsAbstract || t.IsInterface) return Enumerable.Empty<T>();

			return source.OfType<T>().Where(c => c.GetType() == t);
		}

		/// <summary>
		/// Applies the predicate only to items of type K and keeps all others: with T = object and
		/// K = string, numbers stay and only strings are filtered.
		/// </summary>
		public static IEnumerable<T> WhereForType<T, K>(this IEnumerable<T> source, Predicate<K> predicate) where K : T
		{
			if (source == null) throw new ArgumentNullException("source");
			if (predicate == null) throw new ArgumentNullException("predicate");

			return source.Where(c => !(c is K) || predicate((K)(object)c));
		}

		/// <summary>
		/// An empty or null item list returns the source as it is, even when it is null; a null
		/// source returns the params array itself.
		/// </summary>
		public static IEnumerable<T> Prepend<T>(this IEnumerable<T> source, params T[] items)
		{
			if (Empty(items))
				return source;
			if (source == null)
				return items;
			return items.Concat(source);
		}

		/// <summary>
		/// Same rules as Prepend, with the items placed after the source.
		/// </summary>
		public static IEnumerable<T> Append<T>(this IEnumerable<T> source, params T[] items)
		{
			if (Empty(items))
				return source;
			if (source == null)
				return items;
			return source.Concat(items);
		}

		#endregion Array

		#region Dictionary

		/// <summary>
		/// ReadOnlyDictionary wraps rather than copies, so later changes to the source show through
		/// the returned view.
		/// </summary>
		public static IReadOnlyDictionary<K, V> AsReadOnly<K, V>(this IDictionary<K, V> source)
		{
			if (source == null) throw new ArgumentNullException("source");

			return new ReadOnlyDictionary<K, V>(source);
		}

		#endregion Dictionary

		#region IEnumerable More

		/// <summary>
		/// Interleaves the two sequences: 1, 2, 3 with "a" gives 1, "a", 2, 3. Items left over in
		/// either sequence follow in their own order. The null checks run only when enumeration
		/// starts, as this is an iterator.
		/// </summary>
		public static IEnumerable<T> ShuffleTogether<T>(this IEnumerable<T> source1, IEnumerable<T> source2)
		{
			if (source1 == null) throw new ArgumentNullException("source1");
			if (source2 == null) throw new ArgumentNullException("source2");

			using (IEnumerator<T> en = source2.GetEnumerator())
			{
				foreach (T item in source1)
				{
					yield return item;
					if (en.MoveNext()) yield return en.Current;
				}

				while (en.MoveNext())
					yield return en.Current;
			}
		}

		/// <summary>
		/// Yields the items at positions 0, n, 2n and so on: n = 3 over seven items yields
		/// positions 0, 3 and 6. n = 1 returns the source object itself.
		/// </summary>
		public static IEnumerable<T> GetNth<T>(this IEnumerable<T> source, int n)
		{
			if (n <= 0) throw new ArgumentOutOfRangeException("n");
			if (source == null) throw new ArgumentNullException("source");

			if (n == 1) return source;

			var list = source as IList<T>;
			if (list != null) return getNthIterator(list, n);

			return getNthIterator(source, n);
		}

		/// <summary>
		/// Counts every item but yields only those whose position is a multiple of n, so the whole
		/// sequence is walked.
		/// </summary>
		private static IEnumerable<T> getNthIterator<T>(IEnumerable<T> source, int n)
		{
			int c = 0;
			foreach (T item in source)
			{
				if ((c % n) == 0) yield return item;
				++c;
			}
		}

		/// <summary>
		/// Steps through a list by index, touching only the selected positions.
		/// </summary>
		private static IEnumerable<T> getNthIterator<T>(IList<T> list, int n)
		{
			for (int i = 0; i < list.Count; i += n)
				yield return list[i];
		}

		/// <summary>
		/// Maps an input in 0..100 onto outMin..outMax; note that the maximum comes before the
		/// minimum in the parameter order.
		/// </summary>
		public static double RuleOfThree(double input, double outMax, double outMin, ERuleOfThreeBehavior behavior = ERuleOfThreeBehavior.EXCEPTION)
		{
			return LumosTools.RuleOfThree(input, 100, 0, outMax, outMin, behavior);
		}

		/// <summary>
		/// Linear mapping from [inMin, inMax] to [outMin, outMax]: RuleOfThree(25, 100, 0, 10, 2)
		/// gives 0.25 × 8 + 2 = 4. Inputs outside the input range either throw (EXCEPTION) or clamp
		/// to the nearer output bound (TRIM); inputs exactly on a bound return that bound without
		/// throwing.
		/// </summary>
		public static double RuleOfThree(double input, double inMax, double inMin, double outMax, double outMin, ERuleOfThreeBehavior behavior = ERuleOfThreeBehavior.EXCEPTION)
		{
			if (inMin == inMax)
			{
				var stackTrace = new StackTrace();
				var dummy = string.Format("Strange Call to RuleOfThree {0}/{1}/{2}/{3}/{4}: {5}", input, inMax, inMin, outMax, outMin, stackTrace);
				singleLog.Debug(dummy);
				// Reached when the input range has zero width, where the ratio would divide by
				// zero; this logs once through singleLog and, like the clamping below, gives outMin
				// up to the bound and outMax above it.
				return input > inMin ? outMax : outMin;
			}

			// Checks input against the bounds before dividing, so out-of-range values never reach
			// the ratio.
			if (input <= inMin)
			{
				if (behavior == ERuleOfThreeBehavior.EXCEPTION && input < inMin) throw new ArgumentOutOfRangeException("input", input, "Input must be >= inMin [" + inMin + "]");

				return outMin;
			}
			else if (input >= inMax)
			{
				if (behavior == ERuleOfThreeBehavior.EXCEPTION && input > inMax) throw new ArgumentOutOfRangeException("input", input, "Input must be <= inMax [" + inMax + "]");

				return outMax;
			}

			// tmp lies strictly between 0 and 1 here, since both bounds were handled above.
			double tmp = (input - inMin) / (inMax - inMin);

			var ret = ((outMax - outMin) * tmp) + outMin;
			return ret;
		}

		/// <summary>
		/// Values with at most one decimal place print in full; others are rounded to two places,
		/// so 2.5 gives "2.5" and 3.14159 gives "3.14". Without a provider the invariant culture is
		/// used and no IFormatConverter hooks run.
		/// </summary>
		public static string FormatDouble2(this double v, IFormatProvider provider = null, bool process = true)
		{
			IFormatConverter c = null;

			if (provider == null) provider = CultureInfo.InvariantCulture;
			else if (process)
			{
				c = provider.GetFormat(typeof(IFormatConverter)) as IFormatConverter;

				if (c != null) v = c.PreProcessDoubleValue(v, provider);
			}

			string r;
			// Math.Round rounds to even, so the two-place result follows banker's rounding on the
			// binary value.
			if (Math.Round(v, 0) == v || Math.Round(v, 1) == v) r = v.ToString(provider);
			else r = string.Format(provider, "{0}", Math.Round(v, 2));

			if (process && c != null)
			{
				r = c.PostProcessStringValue(r, provider);
			}

			return r;
		}

		/// <summary>
		/// Returns nv for a missing value, "null" by default.
		/// </summary>
		public static string FormatDouble(this double? v, string nv = "null", IFormatProvider provider = null, bool process = true)
		{
			if (v.HasValue) return v.Value.FormatDouble(provider, process);
			else return nv;
		}

		/// <summary>
		/// Non-zero values smaller than 0.01 in magnitude print in full so that they do not round
		/// to "0": 0.004 gives "0.004". Everything else goes to FormatDouble2 with processing off,
		/// so the converter hooks run only once, here.
		/// </summary>
		public static string FormatDouble(this double v, IFormatProvider provider = null, bool process = true)
		{
			IFormatConverter c = null;

			if (provider == null) provider = CultureInfo.InvariantCulture;
			else if (process)
			{
				c = provider.GetFormat(typeof(IFormatConverter)) as IFormatConverter;

				if (c != null) v = c.PreProcessDoubleValue(v, provider);
			}

			string r;
			if (v < 0.01 && v > -0.01 && v != 0) r = v.ToString(provider);
			else r = v.FormatDouble2(provider, false);

			if (process && c != null)
			{
				r = c.PostProcessStringValue(r, provider);
			}

			return r;
		}
		#endregion IEnumerable More

		#region Hash Code

		#region HashSets

		/// <summary>
		/// Returns how many items were new; duplicates, whether already in the set or repeated in
		/// the source, are not counted. Adding 1, 2, 2 to {1} returns 1.
		/// </summary>
		public static int AddRange<T>(this HashSet<T> set, IEnumerable<T> source)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (set == null) throw new ArgumentNullException("set");

			int i = 0;
			foreach (var item in source)
				if (set.Add(item)) ++i;

			return i;
		}

		#endregion HashSets

		#endregion Hash Code

		/// <summary>
		/// Formats the object's ToString result; see the string overload.
		/// </summary>
		public static string ToCamelcase(this object input)
		{
			if (input == null) throw new ArgumentNullException("input");

			return input.ToString().ToCamelcase();
		}

		/// <summary>
		/// Upper-cases the first letter of each word and lower-cases the rest, splitting on '/' and
		/// then on spaces. "hello WORLD/foo" gives "Hello World/Foo". Strings of zero or one char
		/// are just upper-cased.
		/// </summary>
		public static string ToCamelcase(this string input)
		{
			if (input == null) throw new ArgumentNullException("input");
			if (input.Length <= 1) return input.ToUpperInvariant();

			char[] splitters = new[] { ' ', '/' };
			// Fast path for a single word: "mIXED" gives "Mixed".
			if (Enumerable.Intersect(input, splitters).Empty())
				return Char.ToUpperInvariant(input[0]) + input.Substring(1).ToLowerInvariant();

			// Walks the splitters from the end, so '/' is tried first; each part is handled
			// recursively, which then splits on spaces. Consecutive splitters produce empty parts
			// that stay empty, so "a  b" gives "A  B".
			for (int i = splitters.Length - 1; i >= 0; --i)
			{
				char split = splitters[i];

				var splitted = input.Split(split);
				if (splitted.Length > 1 || i == 0)
				{
					return splitted.Select(s => s.ToCamelcase()).Implode(split);
				}
			}

			log.Error("Error in ToCamelcase with input String: {0}", input);//=======FOR_LOGGING
			return input;
		}

		/// <summary>
		/// Inserts a space before each upper-case letter not already preceded by a space:
		/// "MyValueX" gives "My Value X". The first char never gets a space.
		/// </summary>
		public static string ToSplitByWhitespaceString(this string input)
		{
			if (input == null) throw new ArgumentNullException("input");
			if (input == string.Empty) return input;

			StringBuilder sb = new StringBuilder(input);
			// Works from the end so that insertions do not shift the indexes still to be checked.
			for (int i = sb.Length - 1; i >= 1; --i)
			{
				if (Char.IsUpper(sb[i]) && sb[i - 1] != ' ') sb.Insert(i, ' ');
			}

			return sb.ToString();
		}

		/// <summary>
		/// True if every item equals the first; empty and single-item sequences give true. Defaults
		/// to object.Equals when no comparer is given.
		/// </summary>
		public static bool Same<T>(this IEnumerable<T> source, Func<T, T, bool> equalityComparer = null)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (equalityComparer == null) equalityComparer = (c, d) => object.Equals(c, d);

			using (var seqEnum = source.GetEnumerator())
			{
				if (!seqEnum.MoveNext()) return true;
				var first = seqEnum.Current;
				while (seqEnum.MoveNext())
					if (!equalityComparer(first, seqEnum.Current)) return false;
				return true;
			}
		}

		public static IEnumerable<T> ToEnumerable<T>(this T item)
		{
			return item.ToEnumerable(1);
		}

		/// <summary>
		/// Repeats the same reference count times; zero or below gives an empty sequence.
		/// </summary>
		public static IEnumerable<T> ToEnumerable<T>(this T item, int count)
		{
			if (count <= 0) return Enumerable.Empty<T>();

			return Enumerable.Repeat(item, count);
		}

		/// <summary>
		/// Reads Length and the chars live on every step, so changes to the builder during
		/// enumeration are seen. The null check runs only when enumeration starts.
		/// </summary>
		public static IEnumerable<char> ToEnumerable(this StringBuilder sb)
		{
			if (sb == null) throw new ArgumentNullException("sb");
			for (int i = 0; i < sb.Length; i++)
				yield return sb[i];
		}

		#region Dictionary Stuff

		/// <summary>
		/// Adds and overwrites items to a IDictionary
		/// </summary>
		/// <typeparam name="K"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <param name="source">Target dictionary to append to</param>
		/// <param name="value">Values to append or overwrite</param>
		/// <returns></returns>
		public static IDictionary<K, V> Merge<K, V>(this IDictionary<K, V> source, IDictionary<K, V> value)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (source.IsReadOnly) throw new ArgumentException("source can't be readonly");
			// A null or empty value leaves the source untouched; the source is returned so calls
			// can be chained.
			if (value != null && value.Count > 0)
			{
				foreach (var item in value)
					source[item.Key] = item.Value;
			}
			return source;
		}

		/// <summary>
		/// Adds and overwrites items to a IDictionary
		/// </summary>
		/// <typeparam name="K"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <param name="source">Output dictionary to append to</param>
		/// <param name="value">Values to append or overwrite</param>
		/// <returns></returns>
		public static IDictionary<K, V> Merge<K, V>(this IDictionary<K, V> source, IReadOnlyDictionary<K, V> value)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (source.IsReadOnly) throw new ArgumentException("source can't be readonly");
			if (value != null && value.Count > 0)
			{
				foreach (var item in value)
					source[item.Key] = item.Value;
			}
			return source;
		}

		/// <summary>
		/// Adds items to a IDictionary if the key not exists
		/// </summary>
		/// <typeparam name="K"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <param name="source">Output dictionary to append to</param>
		/// <param name="value">Values to append</param>
		/// <returns></returns>
		public static IDictionary<K, V> Append<K, V>(this IDictionary<K, V> source, IDictionary<K, V> value)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (source.IsReadOnly) throw new ArgumentException("source can't be readonly");
			if (value != null && value.Count > 0)
			{
				// Lazy filter: ContainsKey is checked per item as the loop runs, which is fine
				// because the writes go to source while value is the one being enumerated.
				var valueNotInSource = value.Where(c => !source.ContainsKey(c.Key));

				foreach (var item in valueNotInSource)
					source[item.Key] = item.Value;
			}
			return source;
		}

		/// <summary>
		/// Removes every key mapped to the value and reports whether any was removed. When K and V
		/// are the same type, a call like dict.Remove(x) binds to the dictionary's own Remove(key)
		/// instead, as instance methods take precedence over extensions.
		/// </summary>
		public static bool Remove<K, V>(this IDictionary<K, V> source, V value)
		{
			if (source == null) throw new ArgumentNullException("source");
			if (source.IsReadOnly) throw new ArgumentException("source can't be readonly");

			// The keys are copied into a list first, because removing entries while enumerating
			// the dictionary would invalidate the enumerator.
			var keysToRemove = source.KeysOf(value).ToList();
			foreach (var key in keysToRemove)
				source.Remove(key);
			return keysToRemove.Count > 0;
		}

		/// <summary>
		/// Counts the values that removed at least one key, not the number of keys removed.
		/// </summary>
		public static int Remove<K, V>(this IDictionary<K, V> source, IEnumerable<V> values)
		{
			if (source == null) throw new ArgumentNullException("source");

			int i = 0;
			if (values != null)
				foreach (var value in values)
					if (source.Remove(value)) ++i;

			return i;
		}

		/// <summary>
		/// Returns the first matching key in the dictionary's enumeration order, or default(K) if
		/// there is none, which cannot be told apart from a real default key.
		/// </summary>
		public static K KeyOf<K, V>(this IDictionary<K, V> source, V value)
		{
			return source.KeysOf(value).FirstOrDefault();
		}

		/// <summary>
		/// Linear scan comparing values with object.Equals.
		/// </summary>
		public static IEnumerable<K> KeysOf<K, V>(this IDictionary<K, V> source, V value)
		{
			return source.Where(c => object.Equals(c.Value, value)).Select(c => c.Key);
		}

		#endregion

		public static IEnumerable<uint> Range(uint start, uint count)
		{
			// Yields count values. Example: Range(5, 3) yields 5, 6 and 7.
			for (uint i = 0; i < count; i++)
			{
				yield return start + i;
			}
		}

		/// <summary>
		/// Wraps a single item so the sequence overload can walk from it.
		/// </summary>
		public static IEnumerable<T> Traverse<T>(this T item, Func<T, IEnumerable<T>> fnTraverse)
		{
			return LumosTools.Traverse(item.ToEnumerable(), fnTraverse);
		}

		/// <summary>
		/// Depth-first, pre-order walk: each item comes before its descendants. Null items and null
		/// child sequences are skipped. The function must describe a tree; a cycle makes the
		/// enumeration endless, and deep trees nest one iterator per level.
		/// </summary>
		public static IEnumerable<T> Traverse<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> fnTraverse)
		{
			if (items == null) throw new ArgumentNullException("items");
			foreach (var item in items.NotNull())
			{
				yield return item;

				var children = fnTraverse(item);
				// An empty ICollection is skipped before starting a nested iterator; other empty
				// sequences are handled by the recursion yielding nothing.
				if (children == null) continue;
				var childCollection = children as ICollection;
				if (childCollection != null && childCollection.Count == 0) continue;

				foreach (var subItem in LumosTools.Traverse(children, fnTraverse))
					yield return subItem;
			}
		}

		/// <summary>
		/// dimension 0 returns the column at the given second index, dimension 1 the row at the
		/// given first index. For a 2×3 array, dimension 0 with index 2 gives [a[0,2], a[1,2]].
		/// </summary>
		public static T[] ArrayExtract<T>(T[,] array, int dimension, int index)
		{
			if (array == null) throw new ArgumentNullException();
			if (dimension != 0 && dimension != 1) throw new ArgumentOutOfRangeException();
			// The index is checked against the other dimension's length; a negative index is left
			// to the array access, which throws IndexOutOfRangeException.
			if (index >= array.GetLength(1 - dimension)) throw new ArgumentOutOfRangeException();

			if (dimension == 0)
			{
				T[] extract1 = new T[array.GetLength(0)];
				for (int i = 0; i < extract1.Length; i++)
					extract1[i] = array[i, index];
				return extract1;
			}
			else
			{
				T[] extract = new T[array.GetLength(1)];
				for (int i = 0; i < extract.Length; i++)
					extract[i] = array[index, i];
				return extract;
			}
		}

		/// <summary>
		/// Polls until the operation completes, calling waiter and then breaker each round; it
		/// sleeps at least once even if already complete. Returns the number of sleeps; a breaker
		/// returning true ends the loop before that round's sleep.
		/// </summary>
		public static long SpinTillComplete(this IAsyncResult r, Action waiter = null, int sleeptime = 5, Func<bool> breaker = null)
		{
			long waits = 0;
			do
			{
				if (waiter != null) waiter();
				if (breaker != null && breaker()) break;
				Thread.Sleep(sleeptime);
				++waits;
			}
			while (!r.IsCompleted);

			return waits;
		}

		/// <summary>
		/// Wraps the array without copying, in a non-writable stream, so changes to the array show
		/// through.
		/// </summary>
		public static MemoryStream ToMS(this byte[] data)
		{
			if (data == null) throw new ArgumentNullException("data");

			return new MemoryStream(data, false);
		}

		/// <summary>
		/// Runs the shared core in synchronous mode, which never awaits, so the task is already
		/// finished and GetResult does not block on another thread.
		/// </summary>
		public static byte[] ToArray(this Stream s)
		{
			var task = ToArrayCore(s, true);
			return task.GetAwaiter().GetResult();
		}

		public static Task<byte[]> ToArrayAsync(this Stream s) => ToArrayCore(s, false);

		private static async Task<byte[]> ToArrayCore(Stream s, bool sync)
		{
			//test if stream has remaining bytes
			//when reading consider that position might wander away
			if (s.CanSeek)
			{
				long length = -1;
				long pos = -1;
				try
				{
					length = s.Length;
					pos = s.Position;
				}
				catch
				{
					length = -1;
					pos = -1;
				}

				if (length >= 0 && pos >= 0)
				{
					// Only the bytes from the current position onward are read: length 100 at
					// position 40 gives a 60-byte array.
					long cnt = length - pos;

					if (cnt <= 0) return new byte[0];

					byte[] target = new byte[cnt];
					// A single Read may return fewer bytes than asked, so it reads until target is
					// full or the stream ends; the cast to int limits this path to 2 GiB.
					int done = 0, read;
					while (done < cnt && (read = sync ? s.Read(target, done, (int)cnt - done) : await s.ReadAsync(target, done, (int)cnt - done)) > 0)
						done += read;
					// If the stream ends early, the remaining tail of the array stays zero and the
					// array keeps its full size.
					return target;
				}
			}

			//not seekable or can't get data from seekable

			using (var ms = new MemoryStream())
			{
				// Fallback for non-seekable streams or ones whose Length or Position throws: copy
				// everything that remains into memory.
				if (sync) s.CopyStream(ms);
				else await s.CopyStreamAsync(ms);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Lazy line reader; disposing the StreamReader also closes the input stream, which happens
		/// once the enumeration completes or is disposed.
		/// </summary>
		public static IEnumerable<string> ReadLines(this Stream input)
		{
			using (var sr = new StreamReader(input))
			{
				string line;
				while ((line = sr.ReadLine()) != null)
				{
					yield return line;
				}
			}
		}

		/// <summary>
		/// Opens the file read-only and chooses the format by its extension; a missing file throws
		/// FileNotFoundException.
		/// </summary>
		public static string GetDetails(this string path)
		{
			if (path == null) throw new ArgumentNullException("path");
			if (!File.Exists(path)) throw new FileNotFoundException("path");

			using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return fs.GetDetails(Path.GetExtension(path));
			}
		}

		/// <summary>
		/// For .wav, .flac and .mp3 (case-insensitive) returns ID3 fields as labelled lines,
		/// skipping empty ones; files without tags give an empty string. Other or null extensions
		/// and any exception give null.
		/// </summary>
		public static string GetDetails(this Stream fs, string extention)
		{
			if (fs == null) throw new ArgumentNullException("fs");
			try
			{
				switch (extention?.ToLowerInvariant())
				{
					case ".wav":
					case ".flac":
					case ".mp3":
						string title = string.Empty;
						string artists = string.Empty;
						string album = string.Empty;
						string year = string.Empty;
						string comment = string.Empty;
						string genre = string.Empty;

						var id3File = new ID3File(fs);

						// ID3v1 is preferred; the v2 frames are read only when no v1 tag exists.
						if (id3File.ID3v1Tag != null)
						{
							title = id3File.ID3v1Tag.Title;
							artists = id3File.ID3v1Tag.Artist;
							album = id3File.ID3v1Tag.Album;
							year = id3File.ID3v1Tag.Year;
							comment = id3File.ID3v1Tag.Comment;
							genre = id3File.ID3v1Tag.Genre.ToString();
						}
						else if (id3File.ID3v2Tag != null) //when Version 1 doesn't exist
						{
							// Standard ID3v2 frame ids: TIT2 title, TPE1 lead artist, TALB album,
							// TYER year, TCON content type, COMM comment. Missing frames stay null
							// and leave the empty defaults.
							var frameTitle = ((MultiStringTextFrame)id3File.ID3v2Tag.Frames["TIT2"]);
							var frameArtists = ((MultiStringTextFrame)id3File.ID3v2Tag.Frames["TPE1"]);
							var frameAlbum = ((MultiStringTextFrame)id3File.ID3v2Tag.Frames["TALB"]);
							var frameYear = ((MultiStringTextFrame)id3File.ID3v2Tag.Frames["TYER"]);
							var frameGenre = ((MultiStringTextFrame)id3File.ID3v2Tag.Frames["TCON"]);
							var frameComment = ((CommentAndLyricsFrame)id3File.ID3v2Tag.Frames["COMM"]);

							if (frameTitle != null) title = frameTitle.Text;
							if (frameArtists != null) artists = frameArtists.Text;
							if (frameAlbum != null) album = frameAlbum.Text;
							if (frameYear != null) year = frameYear.Text;
							if (frameComment != null) comment = frameComment.Text;
							if (frameGenre != null) genre = frameGenre.Text;
						}

						// Each non-empty field adds one line, so the result ends with a line break
						// when any field was present.
						var sb = new StringBuilder();
						if (!string.IsNullOrEmpty(title)) sb.AppendLine(string.Format("Titel: {0}", title));
						if (!string.IsNullOrEmpty(artists)) sb.AppendLine(string.Format("Artist: {0}", artists));
						if (!string.IsNullOrEmpty(album)) sb.AppendLine(string.Format("Album: {0}", album));
						if (!string.IsNullOrEmpty(year)) sb.AppendLine(string.Format("Year: {0}", year));
						if (!string.IsNullOrEmpty(comment)) sb.AppendLine(string.Format("Comment: {0}", comment));
						if (!string.IsNullOrEmpty(genre)) sb.AppendLine(string.Format("Genre: {0}", genre));

						return sb.ToString();
				}
			}
			catch (Exception)
			{
			}

			return null;
		}

		/// <summary>
		/// Finds the highest number among entries shaped "name (n)", with any number of spaces
		/// before the brackets and one to nine digits, counting an exact "name" as 1. For "Cue",
		/// "Cue (2)", "Cue (5)" and "Cue x" it returns 5; null if nothing matches.
		/// </summary>
		public static int? MaxName(this IEnumerable<string> source, string name)
		{
			if (source == null) throw new ArgumentNullException("source");

			// Strips the name prefix, keeps suffixes like " (5)", then cuts out the digits between
			// the last pair of brackets.
			var items = source
				.NotNull()
				.Where(c => c.StartsWith(name))
				.Select(c => c.Remove(0, name.Length))
				.Where(c => Regex.IsMatch(c, @"^(\ )*\([0-9]{1,9}\)$"))
				.Select(c => c.Substring(c.LastIndexOf('(') + 1))
				.Select(c => c.Substring(0, c.LastIndexOf(')')))
				.ToList();

			// A plain existing name counts as 1, so a list holding only "Cue" makes NextName
			// produce "Cue (2)".
			if (source.Contains(name)) items.Add("1");
			if (items.Count > 0) return items.Max(c => Convert.ToInt32(c));
			return null;
		}

		/// <summary>
		/// Returns the name unchanged if it is free, otherwise the next number: "Cue (6)" in the
		/// MaxName example.
		/// </summary>
		public static string NextName(this IEnumerable<string> source, string name)
		{
			int? max = source.MaxName(name);

			if (max.HasValue) return String.Format("{0} ({1})", name, (max + 1));
			return name;
		}

		/// <summary>
		/// A null dictionary or a missing key yields the supplied default.
		/// </summary>
		public static TValue TryGetWithDefault<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue _default = default(TValue))
		{
			TValue value;
			if (dict != null && dict.TryGetValue(key, out value)) return value;
			else return _default;
		}

		/// <summary>
		/// Dictionary implements both IDictionary and IReadOnlyDictionary, so without this overload
		/// a call on a Dictionary would be ambiguous.
		/// </summary>
		public static TValue TryGetWithDefault<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue _default = default(TValue))
		{
			return ((IDictionary<TKey, TValue>)dict).TryGetWithDefault(key, _default);
		}

		public static TValue TryGetWithDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dict, TKey key, TValue _default = default(TValue))
		{
			TValue value;
			if (dict != null && dict.TryGetValue(key, out value)) return value;
			else return _default;
		}

		#region Hash Code
		#region Primes

		/// <summary>
		/// Calculates the hash of a collection.
		/// Formula: Sum of each element e with k: e.hash * Prime(k + 1)
		/// 
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="elements"></param>
		/// <returns></returns>
		public static int CalculateHash<T>(IEnumerable<T> elements)
		{
			int result = 0;
			// Null elements hash as 1; the zip stops at the shorter side, so every element gets
			// its own prime. Elements a, b give hash(a) × 2 + hash(b) × 3, with integer overflow
			// wrapping.
			IEnumerable<int> elem = from c in elements.NullToEmpty() select (c != null) ? c.GetHashCode() : 1;
			foreach (var item in CreatePrimes().Zip(elem, (x, y) => x * y))
				result += item;
			return result;
		}

		/// <summary>
		/// Sorts by key so the result does not depend on insertion order, then weights key and
		/// value hashes alternately by successive primes: a single pair k, v gives hash(k) × 2 +
		/// hash(v) × 3. A null dictionary hashes to 0.
		/// </summary>
		public static int CalculateHash<K, V>(IDictionary<K, V> dict) where K : IComparable<K>
		{
			int result;
			if (dict == null)
			{
				result = 0;
			}
			else
			{
				int sum = 0;
				var elems = new List<int>(dict.Count * 2);
				// Ordering first is what keeps the result the same for two dictionaries with equal
				// content but different insertion order.
				dict.OrderBy(c => c.Key).ForEach(c =>
				{
					if (c.Key == null) elems.Add(1);
					else elems.Add(c.Key.GetHashCode());

					if (c.Value == null) elems.Add(1);
					else elems.Add(c.Value.GetHashCode());
				});

				if (elems.Count > 0)
					foreach (var item in CreatePrimes().Take(elems.Count).Select((c, i) => c * elems[i]))
						sum += item;
				result = sum;
			}
			return result;
		}

		/// <summary>
		/// Adds o1's hash to the prime-weighted hash of the rest: for o1 and o2 that is hash(o1) +
		/// hash(o2) × 2. A null o1 throws; null items in the rest count as 1.
		/// </summary>
		public static int CalculateHash(this object o1, params object[] os)
		{
			if (o1 == null) throw new ArgumentNullException();
			int h1 = o1.GetHashCode();
			if (os == null || os.Length == 0) return h1;
			int h2 = CalculateHash<object>(os);
			return h1 + h2;
		}

		/// <summary>
		/// Creates all primenumbers
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<int> CreatePrimes()
		{
			// After type initialisation this is the 10000 precomputed primes followed by ones
			// computed on demand; during initialisation it starts from 2 and computes everything.
			return (LumosTools.PRECALC_PRIMES != null) ? LumosTools.PRECALC_PRIMES.Concat(createAdditionalPrimes()) : new[] { 2 }.Concat(createAdditionalPrimes());
		}

		private static IEnumerable<int> createAdditionalPrimes()
		{
			// Continues two past the largest precomputed prime, which is odd, so only odd
			// candidates are tested; during initialisation the list is still null and counting
			// starts at 3.
			for (int c = (LumosTools.PRECALC_PRIMES != null && LumosTools.PRECALC_PRIMES.Count > 0) ? LumosTools.PRECALC_PRIMES[LumosTools.PRECALC_PRIMES.Count - 1] + 2 : 3; c < int.MaxValue; c += 2)
			{
				if (LumosTools.IsPrimenumber(c)) yield return c;
			}
		}

		public static bool IsPrimenumber(int n)
		{
			// 2, 3, 5 and 7 are prime; any other multiple of them, and everything below 2, is not.
			if (n < 11) return n == 2 || n == 3 || n == 5 || n == 7;
			if (n % 2 == 0 || n % 3 == 0 || n % 5 == 0 || n % 7 == 0) return false;

			// A whole square root means n is a perfect square and cannot be prime, so 121 is
			// rejected here.
			var d = Math.Sqrt(n);
			if (d % 1 == 0) return false;

			// Every prime above 3 is 6k ± 1, so testing i and i + 2 from 11 in steps of 6 (11, 13,
			// 17, 19, ...) covers all candidate divisors up to the root: 143 fails at 11.
			for (int i = 11; i <= d; i += 6)
			{
				if (n % i == 0 || n % (i + 2) == 0) return false;
			}
			return true;
		}
		#endregion Primes
		#endregion Hash Code

		/// <summary>
		/// Returns the value of the first attribute whose name equals name ignoring case, or null.
		/// </summary>
		public static string GetAttributeIgnoreCase(this XmlNode node, string name)
		{
			if (node == null) throw new ArgumentNullException("node");

			if (node.Attributes != null)
			{
				var attr = node.Attributes.Cast<XmlAttribute>().FirstOrDefault(c => EqualsIgnoreCase(c.Name, name));
				if (attr != null) return attr.Value;
			}

			return null;
		}

		/// <summary>
		/// Each error is written to the class logger by its type (other types are skipped there)
		/// and then, with all its children, to the given logger.
		/// </summary>
		public static void Log(this IEnumerable<IOError> errors, ILumosLog logger)
		{
			if (errors == null) return;
			foreach (var c in errors)
			{
				switch (c.Error)
				{
					case EErrorType.INFORMATION:
						log.Info(c.Message + " in " + c.Source, c.Exception);//=======FOR_LOGGING
						break;

					case EErrorType.WARNING:
						log.Warn(c.Message + " in " + c.Source, c.Exception);//=======FOR_LOGGING
						break;

					case EErrorType.ERROR:
						log.Error(c.Message + " in " + c.Source, c.Exception);//=======FOR_LOGGING
						break;
				}
				// Resolves to the single-error overload, which also walks that error's children.
				Log(c, logger);
			}
		}

		/// <summary>
		/// Logs the error at the level matching its type, falling back to Debug for others, then
		/// recurses into the child errors it enumerates; a null logger makes the whole call do
		/// nothing.
		/// </summary>
		public static void Log(this IOError error, ILumosLog logger)
		{
			if (error == null || logger == null) return;
			switch (error.Error)
			{
				case EErrorType.INFORMATION:
					logger.Info(error.Message + " in " + error.Source, error.Exception);
					break;
				case EErrorType.WARNING:
					logger.Warn(error.Message + " in " + error.Source, error.Exception);
					break;
				case EErrorType.ERROR:
					logger.Error(error.Message + " in " + error.Source, error.Exception);
					break;
				default:
					logger.Debug(error.Message + " in " + error.Source, error.Exception);
					break;
			}
			foreach (var child in error)
				Log(child, logger);
		}

		/// <summary>
		/// Looks the name up in the target's Parameters; see the sequence overload.
		/// </summary>
		public static T WithName<T>(this IParameterable<T> target, string name, bool ignoreCase = false) where T : ParameterBase
		{
			if (target == null) throw new ArgumentNullException("target");

			return target.Parameters.WithName(name, ignoreCase);
		}

		/// <summary>
		/// Returns the first interface parameter with the name, or null; the case-sensitive branch
		/// calls Equals on each parameter's Name.
		/// </summary>
		public static DMXLIB.DMXInterfaceParameter WithName(this DMXLIB.IDMXInterface target, string name, bool ignoreCase = false)
		{
			if (target == null) throw new ArgumentNullException("target");

			if (ignoreCase) return target.Parameters.FirstOrDefault(c => EqualsIgnoreCase(c.Name, name));
			else return target.Parameters.FirstOrDefault(c => c.Name.Equals(name));
		}

		/// <summary>
		/// First parameter whose Name matches, or null. The ignore-case branch treats a null name
		/// as equal to a null Name.
		/// </summary>
		public static T WithName<T>(this IEnumerable<T> parameters, string name, bool ignoreCase = false) where T : ParameterBase
		{
			if (parameters == null) throw new ArgumentNullException("parameters");

			if (ignoreCase) return parameters.FirstOrDefault(c => EqualsIgnoreCase(c.Name, name));
			else return parameters.FirstOrDefault(c => c.Name.Equals(name));
		}

		/// <summary>
		/// Removes the platform's invalid file-name chars from anywhere in the string; null and
		/// empty input come back as they are.
		/// </summary>
		public static string RemoveInvalidFilenameChars(string input)
		{
			if (string.IsNullOrEmpty(input)) return input;
			var sb = new StringBuilder(input);

			var invalid = Path.GetInvalidFileNameChars().ToHashSet();

			// Removes from the end so that earlier indexes stay valid after each removal.
			for (int i = sb.Length - 1; i >= 0; i--)
			{
				if (invalid.Contains(sb[i])) sb.Remove(i, 1);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Builds the path from below the top ancestor down to this node: for element b under root
		/// a in a document, the chain b, a, #document is reversed and the first entry dropped,
		/// giving "a--&gt;b".
		/// </summary>
		public static string GetSelfAndParentsString(this XmlNode node)
		{
			return node.GetParents(true).Reverse().Skip(1).Select(c => c.Name).Implode("-->");
		}

		public static IEnumerable<XmlNode> GetParents(this XmlNode node, bool includeSelf = false)
		{
			return node.GetParents(n => n.ParentNode, includeSelf);
		}

		/// <summary>
		/// Yields ancestors bottom-up via fetchParent until it returns null, optionally starting
		/// with the node itself. Argument checks run only when enumeration starts, as this is an
		/// iterator.
		/// </summary>
		public static IEnumerable<T> GetParents<T>(this T node, Func<T, T> fetchParent, bool includeSelf = false)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (fetchParent == null) throw new ArgumentNullException("fetchParent");

			// Identity-based tracking, so a parent chain that returns to an already visited object
			// throws instead of looping, even when the type overrides Equals.
			var cyclicReferenceProtection = new HashSet<T>(new ReferenceEqualsEqualityComparer<T>());

			if (includeSelf)
			{
				yield return node;
				cyclicReferenceProtection.Add(node);
			}

			for (var n = fetchParent(node); n != null; n = fetchParent(n))
			{
				if (cyclicReferenceProtection.Contains(n)) throw new InvalidOperationException("Cyclic reference detected!");

				yield return n;
				cyclicReferenceProtection.Add(n);
			}
		}

		/// <summary>
		/// Example with Stopwatch.Frequency 10,000,000 and 25,000,003 ticks: 2 whole seconds give
		/// 2,000,000,000 ns, and the 5,000,003 leftover ticks give 500,000,300 ns, for
		/// 2,500,000,300 in total.
		/// </summary>
		public static long ElapsedNanoSeconds(this Stopwatch watch)
		{
			// Whole seconds and the rest are scaled apart, so long runs do not overflow.
			long ticks = watch.ElapsedTicks;
			return ticks / Stopwatch.Frequency * 1000000000L + ticks % Stopwatch.Frequency * 1000000000L / Stopwatch.Frequency;
		}

		/// <summary>
		/// Multiplies before dividing to keep precision, so the product must stay within long: at a
		/// 10 MHz frequency that holds for about 10.7 days of elapsed time.
		/// </summary>
		public static long ElapsedMicroSeconds(this Stopwatch watch)
		{
			return watch.ElapsedTicks * 1000000L / Stopwatch.Frequency;
		}

		/// <summary>
		/// Returns the element nodes of the list, followed by the element children of entity
		/// references; the referenced elements come after all direct elements rather than in
		/// document order.
		/// </summary>
		public static IEnumerable<XmlNode> GetChildNodes(this XmlNodeList source)
		{
			var list = source.Cast<XmlNode>();
			return list.Where(c => c.NodeType == XmlNodeType.Element).Concat(list.Where(c => c.NodeType == XmlNodeType.EntityReference).SelectMany(c => c.ChildNodes.Cast<XmlNode>()).Where(c => c.NodeType == XmlNodeType.Element));
		}

		/// <summary>
		/// Returns the same task, which still faults for anyone awaiting it; the continuation only
		/// ensures the failure is observed so it is not reported as an unobserved task exception.
		/// </summary>
		public static Task IgnoreExceptions(this Task task)
		{
			if (task == null) throw new ArgumentNullException("task");

			// Reading Exception is what marks the fault as observed; the continuation runs only
			// when the task faults.
			task.ContinueWith(p => { var ae = p.Exception; }, TaskContinuationOptions.OnlyOnFaulted);
			return task;
		}

		/// <summary>
		/// Dequeues until the queue reports empty; items enqueued concurrently may be removed too
		/// or remain afterwards.
		/// </summary>
		public static void Clear<T>(this ConcurrentQueue<T> queue)
		{
			T _;
			while (queue.TryDequeue(out _))
			{
			}
		}

		/// <summary>
		/// Returns the same instance if the source is already a List&lt;T&gt;, so changes through
		/// the result affect the source; otherwise a new list is made.
		/// </summary>
		public static List<T> ToListIfRequired<T>(this IEnumerable<T> source, EToCollectionBehaviour behaviour = EToCollectionBehaviour.THROW)
		{
			if (source == null)
			{
				switch (behaviour)
				{
					case EToCollectionBehaviour.EMPTY:
						return new List<T>();

					case EToCollectionBehaviour.NULL:
						return null;

					case EToCollectionBehaviour.THROW:
					default:
						throw new ArgumentNullException("source");
				}
			}

			return (source as List<T>) ?? source.ToList();
		}

		/// <summary>
		/// An existing HashSet&lt;T&gt; is returned as it is, keeping its own comparer; any other
		/// source is copied into a new set with the default comparer.
		/// </summary>
		public static HashSet<T> ToHashSetIfRequired<T>(this IEnumerable<T> source, EToCollectionBehaviour behaviour = EToCollectionBehaviour.THROW)
		{
			if (source == null)
			{
				switch (behaviour)
				{
					case EToCollectionBehaviour.EMPTY:
						return new HashSet<T>();

					case EToCollectionBehaviour.NULL:
						return null;

					case EToCollectionBehaviour.THROW:
					default:
						throw new ArgumentNullException("source");
				}
			}

			return (source as HashSet<T>) ?? source.ToHashSet();
		}

		/// <summary>
		/// Repeats the input cyclically until count items: a, b, c with 7 gives a, b, c, a, b, c,
		/// a. A count smaller than the input keeps the first count items; empty input with a
		/// positive count throws.
		/// </summary>
		public static T[] AlternateByCopy<T>(IEnumerable<T> input, int count)
		{
			if (input == null) throw new ArgumentNullException("input");
			if (count < 0) throw new ArgumentOutOfRangeException("count");
			if (count == 0) return new T[0];

			List<T> aInput = input.ToListIfRequired(EToCollectionBehaviour.THROW);
			if (aInput.Count == 0) throw new ArgumentException("input is empty", "input");
			if (aInput.Count == count) return aInput.ToArray();

			List<T> output = new List<T>(count);

			// Each pass appends the whole input, or only the leading part that still fits.
			do
			{
				int rest = count - output.Count;
				if (rest < aInput.Count) output.AddRange(aInput.Take(rest));
				else output.AddRange(aInput);
			}
			while (output.Count < count);
			return output.ToArray();
		}

		/// <summary>
		/// Extrapolate values to achieve required count.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="input"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public static T[] ExtrapolateByCopy<T>(IEnumerable<T> input, int count)
		{
			if (input == null) throw new ArgumentNullException("input");
			if (count < 0) throw new ArgumentOutOfRangeException("count");
			if (count == 0) return new T[0];

			List<T> output = new List<T>(count);
			output.AddRange(input.Take(count));
			if (output.Count == 0) throw new ArgumentException("input is empty", "input");

			// Example with a, b, c and count 6: the first pass, with shift 2, inserts copies at
			// positions 0, 2 and 4 and gives a, a, b, b, c, c. An input longer than count is
			// simply cut to count by the Take above.
			int shift = 2;
			while (output.Count < count)
			{
				// Each pass doubles every shift-th item in place, with a wider spacing on every
				// pass.
				for (int i = 0; i < output.Count && output.Count < count; i += shift)
				{
					// Inserting at i places a copy of the item just before it, so duplicates stay
					// next to their original.
					output.Insert(i, output[i]);
				}
				shift++;
			}

			return output.ToArray();
		}
	}
}
