using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Updater.DataContractModels
{
	/// <summary>
	/// Информация об обновлении (updateinfo.json под ссылкой патча или клиента): дерево папок и файлов
	/// </summary>
	[DataContract]
	public class UpdateInfoModel
	{
		[DataMember] public FolderModel Folder { get; set; }
	}

	[DataContract]
	public class FolderModel
	{
		[DataMember] public string Name { get; set; }
		[DataMember] public List<FolderModel> Folders { get; set; }
		[DataMember] public List<FileInfoModel> Files { get; set; }
	}

	/// <summary>
	/// Файл клиента: размер и MD5 распакованного файла
	/// </summary>
	[DataContract]
	public class FileInfoModel
	{
		[DataMember] public string Name { get; set; }
		[DataMember] public long Size { get; set; }
		[DataMember] public string Hash { get; set; }
	}
}
