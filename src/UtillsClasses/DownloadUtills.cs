/*
 * Downloads JSON documents by URL and deserializes them with DataContractJsonSerializer into the
 * config or update-info model.
 */
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using Updater.DataContractModels;

namespace Updater.UtillsClasses
{
	/// <summary>
	/// Запросы json с сервера обновлений
	/// </summary>
	public static class DownloadUtills
	{
		public static UpdateConfig GetUpdateConfig(string link)
		{
			return GetJson<UpdateConfig>(Path.Combine(link, "config.json"));
		}

		public static UpdateInfoModel GetUpdateInfo(string url)
		{
			return GetJson<UpdateInfoModel>(Path.Combine(url, "updateinfo.json"));
		}

		private static T GetJson<T>(string url)
		{
			// Network failures come out of DownloadData as WebException and reach the caller.
			using (var wb = new WebClient())
			using (var stream = new MemoryStream(wb.DownloadData(url)))
			{
				return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
			}
		}
	}
}
