using System.Configuration;


namespace FenleLio.Framework.Client
{
	/// <summary>
	/// Instances of DocumentAppSettings provide settings for a default document.
	/// </summary>
	public sealed class DocumentAppSettings : global::System.Configuration.ApplicationSettingsBase, IDocumentAppSettings
	{

		#region ConstructorsDestructors

		/// <summary>
		/// Initializes an instance of DocumentAppSettings.
		/// </summary>
		public DocumentAppSettings()
		{
		}

		/// <summary>
		/// Explicit interface members expose the base Reload and Reset through
		/// IDocumentAppSettings.
		/// </summary>
		void IDocumentAppSettings.Reload()
		{
			base.Reload();
		}

		void IDocumentAppSettings.Reset()
		{
			base.Reset();
		}

		#endregion
		#region Properties

		/// <summary>
		/// User-scoped, so each user keeps their own last document and it can be saved.
		/// </summary>
		[global::System.Configuration.UserScopedSettingAttribute()]
		public string LastDocumentFilename
		{
			get
			{
				return ((string)(this["LastDocumentFilename"]));
			}
			set
			{
				this["LastDocumentFilename"] = value;
			}
		}
		#endregion
	}
}
