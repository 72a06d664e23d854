namespace FenleLio.Framework
{
	/// <summary>
	/// An <see cref="IXmlMoniker"/> over a framework moniker.
	/// </summary>
	public class XmlMoniker : IXmlMoniker
	{
		private readonly IFenleLioMoniker _moniker;

		public XmlMoniker(IFenleLioMoniker moniker)
		{
			_moniker = moniker;
		}

		public bool HasValidMonikerString
		{
			// Valid only when a moniker is present, reports itself valid and has a non-empty
			// string.
			get { return _moniker != null && _moniker.IsValid && !string.IsNullOrEmpty(_moniker.MonikerAsString); }
		}

		public string MonikerAsString()
		{
			// A null moniker gives an empty string instead of throwing.
			return _moniker == null ? string.Empty : _moniker.MonikerAsString;
		}

		public IFenleLioMoniker Moniker
		{
			get { return _moniker; }
		}

		public override string ToString()
		{
			return MonikerAsString();
		}
	}
}
