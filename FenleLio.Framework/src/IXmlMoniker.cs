namespace FenleLio.Framework
{
	/// <summary>
	/// A moniker as text: the string a model object keeps to find its referenceable again.
	/// </summary>
	public interface IXmlMoniker
	{
		/// <summary>
		/// True when the moniker names a database and an instance.
		/// </summary>
		bool HasValidMonikerString { get; }

		/// <summary>
		/// The moniker's text, which <see cref="XmlMonikerFactory.CreateMonikerFromString"/> reads back.
		/// </summary>
		string MonikerAsString();

		/// <summary>
		/// The moniker itself.
		/// </summary>
		IFenleLioMoniker Moniker { get; }
	}
}
