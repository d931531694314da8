/*
 * Checks that LocString picks the text of whichever language LangInfo holds at read time, not at
 * construction.
 */
using Updater.Localization;
using Xunit;

namespace Updater.Tests
{
	public class LocStringTests
	{
		[Fact]
		public void GivesTheTextOfTheCurrentLanguage()
		{
			var text = new LocString("Готов к работе", "Ready to work", "Parengta eiti");

			LangInfo.Lang = Languages.Eng;
			Assert.Equal("Ready to work", text.GetLocStr);
			LangInfo.Lang = Languages.Lat;
			Assert.Equal("Parengta eiti", text.GetLocStr);
			// Rus comes last, leaving the shared static at the enum's default.
			LangInfo.Lang = Languages.Rus;
			Assert.Equal("Готов к работе", text.GetLocStr);
		}
	}
}
