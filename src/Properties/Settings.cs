/*
 * Keeps user-scoped settings that ApplicationSettingsBase stores between runs: the language as an
 * int, a folder path for each edition and a radio flag for each edition. Each property reads and
 * writes the base indexer under its own name.
 */
using System.Configuration;

namespace Updater.Properties
{
	/// <summary>
	/// Пользовательские настройки, сохраняются между запусками (user.config)
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		/// <summary>
		/// Synchronized wraps the single shared instance, so access from background threads is
		/// serialized.
		/// </summary>
		public static Settings Default { get; } = (Settings)Synchronized(new Settings());

		/// <summary>
		/// Values map to Languages: 0 Rus, 1 Eng, 2 Lat. The default 0 selects Russian.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("0")]
		public int Lang
		{
			// The indexer key must match a declared setting name, or the base class throws
			// SettingsPropertyNotFoundException.
			get { return (int)this["Lang"]; }
			// Assigning changes only the in-memory value until Save is called on the instance.
			set { this["Lang"] = value; }
		}

		/// <summary>
		/// Path settings start as empty strings until a folder is assigned.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("")]
		public string ClassicPath
		{
			get { return (string)this["ClassicPath"]; }
			set { this["ClassicPath"] = value; }
		}

		[UserScopedSetting, DefaultSettingValue("")]
		public string HFPath
		{
			get { return (string)this["HFPath"]; }
			set { this["HFPath"] = value; }
		}

		[UserScopedSetting, DefaultSettingValue("")]
		public string X1path
		{
			get { return (string)this["X1path"]; }
			set { this["X1path"] = value; }
		}

		[UserScopedSetting, DefaultSettingValue("")]
		public string GVEPath
		{
			get { return (string)this["GVEPath"]; }
			set { this["GVEPath"] = value; }
		}

		/// <summary>
		/// Radio flags all default to false, so on first run no edition is marked.
		/// </summary>
		[UserScopedSetting, DefaultSettingValue("False")]
		public bool ClassicRadio
		{
			get { return (bool)this["ClassicRadio"]; }
			set { this["ClassicRadio"] = value; }
		}

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool HFRadio
		{
			get { return (bool)this["HFRadio"]; }
			set { this["HFRadio"] = value; }
		}

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool gveRadio
		{
			get { return (bool)this["gveRadio"]; }
			set { this["gveRadio"] = value; }
		}

		[UserScopedSetting, DefaultSettingValue("False")]
		public bool x1radio
		{
			get { return (bool)this["x1radio"]; }
			set { this["x1radio"] = value; }
		}
	}
}
