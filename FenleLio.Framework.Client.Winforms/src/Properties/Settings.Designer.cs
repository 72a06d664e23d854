using System.Configuration;
using System.Drawing;

namespace FenleLio.Framework.Client.Winforms.Properties
{
	/// <summary>
	/// The user settings of the main window: its state, size and place, and the last document
	/// file saved.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)SettingsBase.Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("Normal")]
		public string FenleLio_frmMainState
		{
			get { return (string)this["FenleLio_frmMainState"]; }
			set { this["FenleLio_frmMainState"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("1024, 768")]
		public Size FenleLio_frmMainSize
		{
			get { return (Size)this["FenleLio_frmMainSize"]; }
			set { this["FenleLio_frmMainSize"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("0, 0")]
		public Point FenleLio_frmMainPosition
		{
			get { return (Point)this["FenleLio_frmMainPosition"]; }
			set { this["FenleLio_frmMainPosition"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string LastDocumentFileName
		{
			get { return (string)this["LastDocumentFileName"]; }
			set { this["LastDocumentFileName"] = value; }
		}
	}
}
