using Updater.Localization;

namespace Updater.News
{
	/// <summary>
	/// Новость в слайдере
	/// </summary>
	public class NewsItemViewModel
	{
		public LocString Title { get; set; }
		public LocString Body { get; set; }
		public LocString Link { get; set; }
	}
}
