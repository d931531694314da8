using System;

namespace Updater.Localization
{
	/// <summary>
	/// Setting LangInfo.Lang does not raise LanguageChanged; only this event carries the change.
	/// </summary>
	public class LocalizationsViewModel
	{
		/// <summary>
		/// Язык сменился
		/// </summary>
		public event EventHandler LanguageChanged;
	}
}
