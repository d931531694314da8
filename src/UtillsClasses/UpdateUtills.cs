/*
 * Flattens an update-info folder tree into FileModel entries and checks each one against the
 * client on disk. GetAllFileInfos walks the tree so each file carries both a server path and a
 * client-relative path. CheckFile then finds the file under a client root and compares its size,
 * and for a non-Quick check also its MD5.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Updater.DataContractModels;
using Updater.Models;

namespace Updater.UtillsClasses
{
	public static class UpdateUtills
	{
		/// <summary>
		/// Список всех файлов дерева: Path от корня на сервере (с его именем), SavePath от папки клиента
		/// </summary>
		public static List<FileModel> GetAllFileInfos(FolderModel folder, UpdateTypes type, string rootName)
		{
			var files = new List<FileModel>();
			// Files in the root folder get an empty SavePath, so they sit directly in the client
			// root.
			AddFiles(folder, rootName, string.Empty, files);
			return files;
		}

		private static void AddFiles(FolderModel folder, string path, string savePath, List<FileModel> files)
		{
			foreach (FileInfoModel file in folder.Files)
			{
				files.Add(new FileModel { Name = file.Name, Path = path, SavePath = savePath, Size = file.Size, Hash = file.Hash });
			}

			foreach (FolderModel subFolder in folder.Folders)
			{
				// Both paths grow by the same folder name. Root "patch" with subfolder "system"
				// gives Path "patch\system" and SavePath "system".
				AddFiles(subFolder, Path.Combine(path, subFolder.Name), Path.Combine(savePath, subFolder.Name), files);
			}
		}

		/// <summary>
		/// Быстрая проверка сравнивает размер, полная еще и MD5. deleteWrong: не прошедший проверку файл удаляется
		/// </summary>
		public static bool CheckFile(string rootPath, FileModel file, UpdateTypes type, bool deleteWrong = false)
		{
			string filePath = Path.Combine(rootPath, file.SavePath, file.Name);
			if (!File.Exists(filePath))
			{
				return false;
			}

			// The size check runs first and && short-circuits, so MD5 is computed only when the
			// length matches and the type is not Quick.
			bool result = new FileInfo(filePath).Length == file.Size
				&& (type == UpdateTypes.Quick || string.Equals(GetMd5(filePath), file.Hash, StringComparison.OrdinalIgnoreCase));
			// A missing file has already returned false without any delete. Only a file that
			// exists but fails the check is removed.
			if (!result && deleteWrong)
			{
				File.Delete(filePath);
			}
			return result;
		}

		private static string GetMd5(string filePath)
		{
			using (MD5 md5 = MD5.Create())
			using (FileStream stream = File.OpenRead(filePath))
			{
				// Yields 32 uppercase hex characters with no dashes. The caller ignores case, so
				// lowercase hashes in the JSON still match.
				return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
			}
		}
	}
}
