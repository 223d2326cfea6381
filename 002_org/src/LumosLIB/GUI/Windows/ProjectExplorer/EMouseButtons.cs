namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// The mouse buttons of a menu click.
	/// </summary>
	public enum EMouseButtons
	{
	}
}
