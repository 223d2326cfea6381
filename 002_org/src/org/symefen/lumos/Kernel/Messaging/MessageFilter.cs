/*
 * Decides whether a message passes by testing one named parameter against a set of strings or
 * regular expressions, and combines such tests into AND/OR trees. The public constructor builds
 * leaf tests. And, Or, Negate and the |, & and ! operators build group nodes, which have no
 * parameter of their own. CanPass walks the tree recursively and evaluates every child against the
 * same message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using org.symefen.lumos.Kernel.Messaging.Message;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Messaging
{
	[Serializable]
	public class MessageFilter
	{
		private readonly string _parameterName;
		private readonly HashSet<string> _values;
		private readonly IEnumerable<Regex> _regexes;

		private readonly EFilterOption _option = EFilterOption.NONE;


		private readonly List<MessageFilter> _childFilters = new List<MessageFilter>();
		private readonly EChildOperator _childOperator = EChildOperator.NONE;

		public MessageFilter(string parameterName, EFilterOption option, params string[] values)
		{
			_parameterName = parameterName;
			_option = option;
			// The values are stored as a set, so duplicates collapse and the IN and NOT_IN checks
			// are hash lookups.
			_values = values.NullToEmpty().NotNull().ToHashSet();

			// The patterns are compiled once, here, for both regex options; an invalid pattern
			// makes Regex throw during construction and not later in CanPass.
			if (_option == EFilterOption.REGEX || _option == EFilterOption.NOT_REGEX)
			{
				_regexes = _values.Select(c => new Regex(c)).ToList();
			}
			else
				_regexes = Enumerable.Empty<Regex>();
		}

		private MessageFilter(EChildOperator childOperator)
		{
			_parameterName = null;
			_values = new HashSet<string>();
			_regexes = Enumerable.Empty<Regex>();
			_childOperator = childOperator;
		}


		public bool CanPass(IMessage message)
		{
			bool canPass = true;

			// Group nodes have no parameter name, so they start at true and their children alone
			// decide the result. For a leaf with values {"a","b"}, a missing (null) parameter
			// fails IN but passes NOT_IN, and "c" fails IN and passes NOT_IN.
			if (_parameterName != null && _option != EFilterOption.NONE)
			{
				string para = message.getParameter(_parameterName);
				switch (_option)
				{
					case EFilterOption.IN:
						canPass = para != null && _values.Contains(para);
						break;
					case EFilterOption.NOT_IN:
						canPass = para == null || (!_values.Contains(para));
						break;
					case EFilterOption.NULL:
						canPass = para == null;
						break;
					case EFilterOption.NOT_NULL:
						canPass = para != null;
						break;
					case EFilterOption.REGEX:
						canPass = para != null && _regexes.Any(c => c.IsMatch(para));
						break;
					case EFilterOption.NOT_REGEX:
						canPass = para == null || _regexes.All(c => !c.IsMatch(para));
						break;
				}
			}
			if (_childFilters.Count > 0)
			{
				switch (_childOperator)
				{
					case EChildOperator.AND:
						canPass &= _childFilters.All(c => c.CanPass(message));
						break;
					case EChildOperator.OR:
						canPass &= _childFilters.Any(c => c.CanPass(message));
						break;
				}
			}

			return canPass;
		}

		public static MessageFilter And(MessageFilter a, MessageFilter b)
		{
			// Adds to an existing AND group instead of nesting a new one, which changes that group
			// in place: for x = a & b, the expression x & c adds c to x itself, so every holder of
			// x sees it.
			if (a._childOperator == EChildOperator.AND)
			{
				a._childFilters.Add(b);
				return a;
			}
			if (b._childOperator == EChildOperator.AND)
			{
				b._childFilters.Add(a);
				return b;
			}
			MessageFilter c = new MessageFilter(EChildOperator.AND);
			c._childFilters.Add(a);
			c._childFilters.Add(b);
			return c;
		}

		public static MessageFilter Or(MessageFilter a, MessageFilter b)
		{
			// Uses the same flattening as And, applied to OR groups.
			if (a._childOperator == EChildOperator.OR)
			{
				a._childFilters.Add(b);
				return a;
			}
			if (b._childOperator == EChildOperator.OR)
			{
				b._childFilters.Add(a);
				return b;
			}
			MessageFilter c = new MessageFilter(EChildOperator.OR);
			c._childFilters.Add(a);
			c._childFilters.Add(b);
			return c;
		}

		public static MessageFilter Negate(MessageFilter a)
		{
			// Applies De Morgan's laws: !(a | b) becomes !a & !b and !(a & b) becomes !a | !b.
			// Each child is negated into a new tree and the original is left unchanged.
			if (a._childOperator == EChildOperator.OR)
			{
				MessageFilter f = new MessageFilter(EChildOperator.AND);
				f._childFilters.AddRange(a._childFilters.Select(Negate));
				return f;
			}
			if (a._childOperator == EChildOperator.AND)
			{
				MessageFilter f = new MessageFilter(EChildOperator.OR);
				f._childFilters.AddRange(a._childFilters.Select(Negate));
				return f;
			}

			// Leaf negation relies on each option and its opposite having integer values of equal
			// size and opposite sign; the stored strings are passed again, so regex options
			// recompile their patterns.
			EFilterOption negatedOption = (EFilterOption)(-(int)a._option);
			return new MessageFilter(a._parameterName, negatedOption, a._values.ToArray());
		}


		public static MessageFilter operator |(MessageFilter a, MessageFilter b)
		{
			return Or(a, b);
		}

		public static MessageFilter operator &(MessageFilter a, MessageFilter b)
		{
			return And(a, b);
		}

		public static MessageFilter operator !(MessageFilter a)
		{
			return Negate(a);
		}

		private enum EChildOperator
		{
			NONE = 0,
			OR = 1,
			AND = 2
		}
	}
}
