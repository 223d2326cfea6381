/*
 * Generators build an IPluralRule for a given culture, and that rule turns a count into an int
 * through Evaluate and reports NumPlurals. The text parser variant also accepts rule text.
 */
using System.Globalization;

namespace NGettext.Plural {
	public interface IPluralRule {
		int NumPlurals { get; }
		int Evaluate(long number);
	}

	public interface IPluralRuleGenerator {
		IPluralRule CreateRule(CultureInfo cultureInfo);
	}

	public interface IPluralRuleTextParser : IPluralRuleGenerator {
		void SetPluralRuleText(string pluralRuleText);
	}
}
