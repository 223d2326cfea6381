/*
 * Declares one method for types that can render themselves as formatted text.
 */
namespace LumosLIB.GUI.Windows.Programmer
{
	public interface IFormatedToString
	{
		string ToFormatedString();
	}
}
