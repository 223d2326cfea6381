namespace NGettext.Plural.Ast
{
	public enum TokenType
	{
		/// <summary>
		/// None is 0, the value of an unset token, and is distinct from EOF.
		/// </summary>
		None,

		// Operators
		TernaryIf,
		TernaryElse,

		Or,
		And,

		Equals,
		NotEquals,
		GreaterThan,
		LessThan,
		GreaterOrEquals,
		LessOrEquals,

		Minus,
		Plus,
		Multiply,
		Divide,
		Modulo,
		Not,

		// Values and Identifiers
		N,
		Number,

		// Grouping
		LeftParenthesis,
		RightParenthesis,

		// End of File
		EOF
	}
}
