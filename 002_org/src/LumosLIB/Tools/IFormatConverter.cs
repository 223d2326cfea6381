using System;

namespace LumosLIB.Tools
{
	/// <summary>
	/// A hook an IFormatProvider may hand out to change a number before LumosTools formats it and
	/// the text after.
	/// </summary>
	public interface IFormatConverter
	{
		double PreProcessDoubleValue(double value, IFormatProvider provider);
		string PostProcessStringValue(string value, IFormatProvider provider);
	}

	/// <summary>
	/// A hook an IFormatProvider may hand out to change a text before LumosTools parses it and the
	/// number after.
	/// </summary>
	public interface IParseConverter
	{
		object PreProcessStringValue(string value, IFormatProvider provider);
		double PostProcessDoubleValue(double value, IFormatProvider provider);
	}
}
