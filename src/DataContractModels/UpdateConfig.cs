/*
 * Describes the updater config that DownloadUtills.GetUpdateConfig reads as JSON: updater title
 * and version, a self-update path, news items, site and social links, and patch, client and start
 * paths for two editions. Each member is matched by property name, and a key missing from the JSON
 * leaves its property at null or zero.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Updater.DataContractModels
{
	/// <summary>
	/// Конфиг апдейтера с сервера обновлений (config.json под FIRST_LINK)
	/// </summary>
	[DataContract]
	public class UpdateConfig
	{
		[DataMember] public string UpdaterTitle { get; set; }
		[DataMember] public int UpdaterVersion { get; set; }
		[DataMember] public string SelfUpdatePath { get; set; }
		/// <summary>
		/// Null, not an empty list, when the JSON has no NewsList key.
		/// </summary>
		[DataMember] public List<News> NewsList { get; set; }

		/// <summary>
		/// Links are plain strings, and nothing here checks their form.
		/// </summary>
		[DataMember] public string SiteLink { get; set; }
		[DataMember] public string RegLink { get; set; }
		[DataMember] public string ForumLink { get; set; }
		[DataMember] public string CabinetLink { get; set; }
		[DataMember] public string DonationLink { get; set; }
		[DataMember] public string TelegramLink { get; set; }
		[DataMember] public string VkLink { get; set; }
		[DataMember] public string FBLink { get; set; }
		[DataMember] public string DiscordLink { get; set; }
		[DataMember] public string AboutClassicLink { get; set; }
		[DataMember] public string AboutInterludeLink { get; set; }

		/// <summary>
		/// The Classic group also has ForceClassic and ForceHf. The Interlude group below has the
		/// same five paths but no such flags.
		/// </summary>
		[DataMember] public string ClassicPatchPath { get; set; }
		[DataMember] public string ClassicPatchClanPath { get; set; }
		[DataMember] public string ClassicClientPath { get; set; }
		[DataMember] public string ClassicGameStartPathRu { get; set; }
		[DataMember] public string ClassicGameStartPathEng { get; set; }
		[DataMember] public string ForceClassic { get; set; }
		[DataMember] public string ForceHf { get; set; }

		[DataMember] public string InterludePatchPath { get; set; }
		[DataMember] public string InterludePatchClanPath { get; set; }
		[DataMember] public string InterludeClientPath { get; set; }
		[DataMember] public string InterludeGameStartPathRu { get; set; }
		[DataMember] public string InterludeGameStartPathEng { get; set; }
	}
}
