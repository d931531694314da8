namespace Updater.Localization
{
	/// <summary>
	/// Текущий язык
	/// </summary>
	public static class LangInfo
	{
		/// <summary>
		/// Static and process-wide: every LocString reads it, and tests change it too.
		/// </summary>
		public static Languages Lang { get; set; }
	}
}
