namespace Updater.Models
{
	/// <summary>
	/// Файл для проверки: архив url/Path/Name.zip на сервере, файл client/SavePath/Name в клиенте
	/// </summary>
	public class FileModel
	{
		public string Name { get; set; }
		public string Path { get; set; }
		public string SavePath { get; set; }
		public long Size { get; set; }
		public string Hash { get; set; }
	}
}
