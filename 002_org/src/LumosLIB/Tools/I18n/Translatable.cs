using System;

namespace LumosLIB.Tools.I18n
{
	/// <summary>
	/// A text kept untranslated with its format parameters, so that it can be translated where it
	/// is shown (T._(Translatable)).
	/// </summary>
	[Serializable]
	public class Translatable
	{
		public string FormatString { get; private set; }
		public object[] Parameters { get; private set; }
		/// <summary>
		/// The text is final already and is shown as it is.
		/// </summary>
		public bool AlreadyTranslated { get; private set; }

		public Translatable(string formatString, params object[] parameters) : this(formatString, false, parameters)
		{
		}

		public Translatable(string formatString, bool alreadyTranslated, params object[] parameters)
		{
			FormatString = formatString;
			Parameters = parameters ?? new object[0];
			AlreadyTranslated = alreadyTranslated;
		}

		public static Translatable _(string formatString, params object[] parameters)
		{
			return new Translatable(formatString, parameters);
		}

		/// <summary>
		/// A plain string is text that is already translated.
		/// </summary>
		public static implicit operator Translatable(string text)
		{
			return text == null ? null : new Translatable(text, true);
		}

		public override string ToString()
		{
			return T._(this);
		}
	}
}
