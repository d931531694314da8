/*
 * Two check modes; tests expect Quick to compare size and Full the hash.
 */
namespace Updater.Models
{
	public enum UpdateTypes
	{
		Quick,
		Full
	}
}
