using NGettext.Loaders;
using NGettext.Plural;

namespace NGettext
{
	/// <summary>
	/// Defines the behaviors of an instance of <see cref="Catalog"/>.
	/// </summary>
	public interface ICatalog
	{
		/// <summary>
		/// Gets a translated <paramref name="text" />.
		/// </summary>
		/// <param name="text">The text to translate.</param>
		/// <returns>The <paramref name="text" />, translated for the current culture.</returns>
		string GetString(string text);

		/// <summary>
		/// Gets a translated <paramref name="text" />, substituting optional values.
		/// </summary>
		/// <param name="text">The text to translate.</param>
		/// <param name="args">Values to substitute in the resulting <paramref name="text" />.</param>
		/// <returns>The <paramref name="text" />, translated for the current culture, with <paramref name="args"/> substituted.</returns>
		string GetString(string text, params object[] args);

		/// <summary>
		/// Selects a string from an array of pluralized strings, based on a substitution value.
		/// </summary>
		/// <param name="text">The `singular` version of the text to translate. This version of the text must be in English, as it will be used to look up the translation in the Catalog.</param>
		/// <param name="pluralText">The `plural` version of the text to translate. Similar to <paramref name="text"/>, this version of the non-translated text must be in English, and will be used a key to look up the translation in the Catalog.</param>
		/// <param name="n">The substitution value.</param>
		/// <returns>The  string identified by the key strings <paramref name="text"/> and <paramref name="pluralText"/>, selected based on the  <paramref name="n"/> substitution value, in accordance to the appropriate Plural-Formula.</returns>
		string GetPluralString(string text, string pluralText, long n);

		/// <summary>
		/// Selects a string from an array of pluralized strings, based on a substitution value.
		/// </summary>
		/// <param name="text">The `singular` version of the text to translate. This version of the text must be in English, as it will be used to look up the translation in the Catalog.</param>
		/// <param name="pluralText">The `plural` version of the text to translate. Similar to <paramref name="text"/>, this version of the non-translated text must be in English, and will be used a key to look up the translation in the Catalog.</param>
		/// <param name="n">The substitution value.</param>
		/// <param name="args">Values to substitute in the resulting string.</param>
		/// <returns>The  string identified by the key strings <paramref name="text"/> and <paramref name="pluralText"/>, selected based on the  <paramref name="n"/> substitution value, in accordance to the appropriate Plural-Formula.</returns>
		string GetPluralString(string text, string pluralText, long n, params object[] args);

		/// <summary>
		/// Gets a translated string, identified by its context.
		/// </summary>
		/// <param name="context">The context/disambiguator of the string to translate.</param>
		/// <param name="text">The string to retrieve a translation for.</param>
		/// <returns>The string, translated for the current culture.</returns>
		string GetParticularString(string context, string text);

		/// <summary>
		/// Gets a translated string, identified by its context, and substitutes optional values.
		/// </summary>
		/// <param name="context">The context/disambiguator of the string to translate.</param>
		/// <param name="text">The string to retrieve a translation for.</param>
		/// <param name="args">Values to substitute in the resulting string.</param>
		/// <returns>The <paramref name="text" />, translated for the current culture, with <paramref name="args"/> substituted.</returns>
		string GetParticularString(string context, string text, params object[] args);

		/// <summary>
		/// Selects a string from an array of pluralized string, based on a substitution value, identified by its context.
		/// </summary>
		/// <param name="context">The context/disambiguator of the string to translate.</param>
		/// <param name="text">The `singular` version of the text to translate. This version of the text must be in English, as it will be used to look up the translation in the Catalog.</param>
		/// <param name="pluralText">The `plural` version of the text to translate. Similar to <paramref name="text"/>, this version of the non-translated text must be in English, and will be used a key to look up the translation in the Catalog.</param>
		/// <param name="n">The substitution value.</param>
		/// <returns>The  string identified by the key strings <paramref name="text"/> and <paramref name="pluralText"/>, selected based on the  <paramref name="n"/> substitution value, in accordance to the appropriate Plural-Formula.</returns>
		string GetParticularPluralString(string context, string text, string pluralText, long n);

		/// <summary>
		/// Selects a string from an array of pluralized string, based on a substitution value, and substitutes optional values, identified by its context.
		/// </summary>
		/// <param name="context">The context/disambiguator of the string to translate.</param>
		/// <param name="text">The `singular` version of the text to translate. This version of the text must be in English, as it will be used to look up the translation in the Catalog.</param>
		/// <param name="pluralText">The `plural` version of the text to translate. Similar to <paramref name="text"/>, this version of the non-translated text must be in English, and will be used a key to look up the translation in the Catalog.</param>
		/// <param name="n">The substitution value.</param>
		/// <param name="args">Values to substitute in the resulting string.</param>
		/// <returns>The  string identified by the key strings <paramref name="text"/> and <paramref name="pluralText"/>, selected based on the  <paramref name="n"/> substitution value, in accordance to the appropriate Plural-Formula, with <paramref name="args"/> substituted.</returns>
		string GetParticularPluralString(string context, string text, string pluralText, long n, params object[] args);

	}
}
