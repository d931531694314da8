/*
 * Mirrors an update-info folder tree onto disk and copies directories recursively.
 */
using System.IO;
using Updater.DataContractModels;

namespace Updater.UtillsClasses
{
	public static class FolderUtills
	{
		/// <summary>
		/// Создает в папке клиента недостающие папки дерева
		/// </summary>
		public static void CheckOrCreateFolders(FolderModel folder, string rootPath)
		{
			// Recurses depth first. CreateDirectory does nothing for a folder that already exists,
			// so repeated runs keep existing folders.
			foreach (FolderModel subFolder in folder.Folders)
			{
				string path = Path.Combine(rootPath, subFolder.Name);
				Directory.CreateDirectory(path);
				CheckOrCreateFolders(subFolder, path);
			}
		}

		/// <summary>
		/// Copies the top folder's files first, then, if copySubDirs is set, each subfolder. When
		/// overwrite is false, CopyTo throws on an existing target file.
		/// </summary>
		public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, bool overwrite)
		{
			var dir = new DirectoryInfo(sourceDirName);
			Directory.CreateDirectory(destDirName);
			foreach (FileInfo file in dir.GetFiles())
			{
				file.CopyTo(Path.Combine(destDirName, file.Name), overwrite);
			}

			if (copySubDirs)
			{
				foreach (DirectoryInfo subDir in dir.GetDirectories())
				{
					// Passes true, so once the first level asks for subfolders, all deeper levels
					// are copied too.
					DirectoryCopy(subDir.FullName, Path.Combine(destDirName, subDir.Name), true, overwrite);
				}
			}
		}
	}
}
