namespace Updater.Localization
{
	/// <summary>
	/// Языки, как их хранит Settings.Lang
	/// </summary>
	public enum Languages
	{
		Rus = 0,
		Eng = 1,
		Lat = 2
	}
}
