using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace FenleLio.Framework
{
	/// <summary>
	/// A description whose text is found by a key: the key itself (Literal) or a string resource of
	/// that name in the assembly of the given type (Resource). A key not found is shown as is.
	/// </summary>
	[AttributeUsage (AttributeTargets.All)]
	public class DescriptionLocationAttribute : DescriptionAttribute
	{
		/// <summary>
		/// Where the text of a description or display name is found.
		/// </summary>
		public enum LocationType
		{
			/// <summary>The key is the text.</summary>
			Literal,
			/// <summary>The key names a string resource in the assembly of the given type.</summary>
			Resource
		}

		public DescriptionLocationAttribute (string key, LocationType location, Type resourceType)
			: base (key)
		{
			_key = key;
			_location = location;
			_resourceType = resourceType;
		}

		/// <summary>The key of the text.</summary>
		public string Key { get { return _key; } }

		/// <summary>Where the key is looked up.</summary>
		public LocationType Location { get { return _location; } }

		/// <summary>The type whose assembly holds the resource.</summary>
		public Type ResourceType { get { return _resourceType; } }

		public override string Description
		{
			get
			{
				if (!_resolved)
				{
					DescriptionValue = Resolve (_key, _location, _resourceType);
					_resolved = true;
				}

				return DescriptionValue;
			}
		}

		/// <summary>
		/// The text for a key: for a resource, the first string of that name in the .resources of
		/// the type's assembly, for the current UI culture; otherwise the key.
		/// </summary>
		internal static string Resolve (string key, LocationType location, Type resourceType)
		{
			if (location != LocationType.Resource || resourceType == null || string.IsNullOrEmpty (key))
			{
				return key;
			}

			var assembly = resourceType.Assembly;
			foreach (string name in assembly.GetManifestResourceNames ())
			{
				if (!name.EndsWith (".resources", StringComparison.Ordinal))
				{
					continue;
				}

				try
				{
					var manager = new ResourceManager (name.Substring (0, name.Length - ".resources".Length), assembly);
					string text = manager.GetString (key, CultureInfo.CurrentUICulture);
					if (text != null)
					{
						return text;
					}
				}
				catch (MissingManifestResourceException)
				{
				}
				catch (InvalidOperationException)
				{
					// The resource of that name is not a string.
				}
			}

			return key;
		}

		private string _key;
		private LocationType _location;
		private Type _resourceType;
		private bool _resolved;
	}
}
