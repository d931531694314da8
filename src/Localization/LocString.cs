namespace Updater.Localization
{
	/// <summary>
	/// Строка на трех языках, GetLocStr отдает текст текущего языка
	/// </summary>
	public class LocString
	{
		private readonly string _ru;
		private readonly string _en;
		private readonly string _lat;

		public LocString(string ru, string en, string lat)
		{
			_ru = ru;
			_en = en;
			_lat = lat;
		}

		public string GetLocStr
		{
			get
			{
				switch (LangInfo.Lang)
				{
					case Languages.Eng:
						return _en;
					case Languages.Lat:
						return _lat;
					default:
						return _ru;
				}
			}
		}
	}
}
