/*
 * Holds one news item read from the update config: title, body and link, each in Ru, En and Lat
 * variants.
 */
using System.Runtime.Serialization;

namespace Updater.DataContractModels
{
	/// <summary>
	/// Новость из конфига на трех языках
	/// </summary>
	[DataContract]
	public class News
	{
		/// <summary>
		/// With no Name on DataMember, the property name is the JSON key, so renaming a property
		/// stops that value being read.
		/// </summary>
		[DataMember] public string TitleRu { get; set; }
		[DataMember] public string TitleEn { get; set; }
		[DataMember] public string TitleLat { get; set; }
		[DataMember] public string BodyRu { get; set; }
		[DataMember] public string BodyEn { get; set; }
		[DataMember] public string BodyLat { get; set; }
		[DataMember] public string LinkRu { get; set; }
		[DataMember] public string LinkEn { get; set; }
		[DataMember] public string LinkLat { get; set; }
	}
}
