/*
 * Function form of IPluralRule.Evaluate, which takes a long count and returns an int.
 */
using NGettext.Plural;

namespace NGettext.Plural {
	public delegate int PluralRuleEvaluatorDelegate(long number);
}
