using System;

namespace FenleLio.Framework
{
	/// <summary>
	/// The version of the stored form of a persistable entity class.
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, Inherited = false)]
	public class PersistableVersionAttribute : Attribute
	{
		public PersistableVersionAttribute (int major, int minor, int build)
		{
			_version = new Version (major, minor, build);
		}

		/// <summary>
		/// The version as major.minor.build.
		/// </summary>
		public Version Version { get { return _version; } }

		private Version _version;
	}
}
