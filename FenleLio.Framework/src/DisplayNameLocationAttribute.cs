using System;
using System.ComponentModel;

namespace FenleLio.Framework
{
	/// <summary>
	/// A display name whose text is found by a key, in the same way as
	/// <see cref="DescriptionLocationAttribute"/>.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
	public class DisplayNameLocationAttribute : System.ComponentModel.DisplayNameAttribute
	{
		public DisplayNameLocationAttribute (string key, DescriptionLocationAttribute.LocationType location, Type resourceType)
			: base (key)
		{
			_key = key;
			_location = location;
			_resourceType = resourceType;
		}

		/// <summary>The key of the text.</summary>
		public string Key { get { return _key; } }

		public override string DisplayName
		{
			get
			{
				if (!_resolved)
				{
					DisplayNameValue = DescriptionLocationAttribute.Resolve (_key, _location, _resourceType);
					_resolved = true;
				}

				return DisplayNameValue;
			}
		}

		private string _key;
		private DescriptionLocationAttribute.LocationType _location;
		private Type _resourceType;
		private bool _resolved;
	}
}
