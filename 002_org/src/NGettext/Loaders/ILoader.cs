namespace NGettext.Loaders {

	/// <summary>
	/// Defines the methods and properties necessary to load an instance of
	/// <see cref="Catalog"/>.
	/// </summary>
	public interface ILoader
	{
		/// <summary>
		/// Load translations onto the specified <paramref name="catalog"/>.
		/// </summary>
		void Load(Catalog catalog);
	}
}
