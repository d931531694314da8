/*
 * Updates a game client from a remote server and launches it. A config is fetched when the window
 * is built, and an update run is started on a background task: fetch update info, list the files,
 * create folders, check local files, then download and unpack the ones that fail the check.
 * UpdateEnd runs as a continuation on the UI thread to reset the controls. During a run, one
 * download worker and one unpacking worker share two queues under _queueLock, and each starts the
 * other when it hands a file over. A TaskCompletionSource releases the waiting update thread once
 * both workers stop or a cancel is seen. Progress and status are notifying properties bound by the
 * XAML. Settings.Default keeps the chosen client, its folder and the language.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Ionic.Zip;
using Window = System.Windows.Window;
using Clipboard = System.Windows.Clipboard;
using MessageBox = System.Windows.MessageBox;
using Forms = System.Windows.Forms;
using CommandManager = System.Windows.Input.CommandManager;
using Updater.DataContractModels;
using System.Threading.Tasks;
using Updater.Localization;
using Updater.Models;
using Updater.UtillsClasses;
using System.Collections.Generic;
using System.Windows.Input;
using Updater.Properties;
using JetBrains.Annotations;
using Updater.News;
using Updater.Views;
using System.Threading;
using System.Linq;
using System.Timers;
using System.Reflection;
using Label = System.Windows.Controls.Label;

namespace Updater
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window, INotifyPropertyChanged
	{
		/// <summary>
		/// Each status text is given in three languages, in the order Russian, English, Lat, which
		/// is the same order the news items pass their Ru, En and Lat fields.
		/// </summary>
		private readonly LocString _startText = new LocString("Готов к работе", "Ready to work", "Parengta eiti");
		private readonly LocString _initText = new LocString("Инициализация", "Initialization", "Pradėjimas");
		private readonly LocString _cancelText = new LocString("Отменено пользователем", "Cancel by user", "Atšaukė vartotojas");
		private readonly LocString _getUpdateInfo = new LocString("Получение информации о обновлении", "Get update information", "Gaunama atnaujinimo informacija");
		private readonly LocString _createFolders = new LocString("Создание папок", "Creating folders", "Sukurkite aplankus");
		private readonly LocString _updateSuccess = new LocString("Обновление успешно завершено", "Update success", "Atnaujinimas sėkmingai baigtas");
		private readonly LocString _updateError = new LocString("Во время обновления произошли ошибки", "Update error", "Atnaujinant įvyko klaidų");
		private readonly LocString _checkFiles = new LocString("Проверка файлов для обновления", "Check files for update", "Tikrinamas failų atnaujinimas");
		private readonly LocString _selfUpdateStr = new LocString("Доступна новая версия апдейтера", "New version of updater is available", "Galima nauja versija");
		private readonly LocString _changeLangError = new LocString("Не удалось поменять язык", "Error while changing language", "Nepavyko pakeisti kalbos");
		private readonly LocString _infoTitle = new LocString("Внимание", "Attention", "Dėmesio");
		private readonly LocString _errorTitle = new LocString("Ошибка", "Error", "Klaida");
		/// <summary>
		/// A new source is made for each download-and-unpack phase. A worker completes it with 1
		/// when both queues are drained, or with 0 on cancellation. TrySetResult lets whichever
		/// worker comes first win, and later attempts do nothing.
		/// </summary>
		private TaskCompletionSource<int> _tcsDownloadUnpacking = new TaskCompletionSource<int>();
		/// <summary>
		/// Files waiting to be downloaded. UnpackingFiles also writes to this queue when it sends a
		/// failed file back for one more download, so every access happens under _queueLock.
		/// </summary>
		private Queue<FileModel> _downloadQueue = new Queue<FileModel>();
		/// <summary>
		/// Downloaded archives waiting to be extracted and verified. Only DownloadFiles fills it,
		/// and only UnpackingFiles drains it.
		/// </summary>
		private Queue<FileModel> _unpackingQueue = new Queue<FileModel>();
		/// <summary>
		/// Files already sent back for a second download. If a file fails verification again, Add
		/// returns false and the file is given up as an error.
		/// </summary>
		private HashSet<FileModel> _retriedFiles = new HashSet<FileModel>();
		private readonly object _queueLock = new object();
		/// <summary>
		/// Overwritten by Update with the client or patch URL of the current run. DownloadFiles
		/// builds each archive's remote path from it.
		/// </summary>
		private string _updateUrl = "http://updater.example/game";
		/// <summary>
		/// The local client root. It starts as the launcher's own folder and is replaced by SetPath
		/// and by the client radio and folder handlers.
		/// </summary>
		public string SavePath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Cleared at the start of each download phase and set by either worker's catch block.
		/// Update reads it at the end to pick the success or error text.
		/// </summary>
		private bool _hasError;
		/// <summary>
		/// The byte count seen at the previous timer tick. The speed shown is allBytes minus this
		/// value, once per second.
		/// </summary>
		private ulong bytesReceivedAtLastTick;
		/// <summary>
		/// Running total of bytes received in the current download phase. Download adds to it and
		/// the speed timer reads it.
		/// </summary>
		private ulong allBytes;
		/// <summary>
		/// Source of the token for the current run. StartUpdateTask replaces it, CancelCommand
		/// cancels it, and UpdateEnd sets it to null.
		/// </summary>
		private CancellationTokenSource _cts = new CancellationTokenSource();

		/// <summary>
		/// True while a DownloadFiles loop is running. It is set and cleared inside _queueLock when
		/// files are handed over, so the unpacker can tell whether it must start a new downloader.
		/// </summary>
		public bool IsDownload { get; set; }
		/// <summary>
		/// True while an UnpackingFiles loop is running. DownloadFiles sets it inside the lock
		/// before it starts the worker, so a second file never starts a second unpacker.
		/// </summary>
		public bool IsUnpacking { get; set; }
		/// <summary>
		/// While this is true, DownloadFiles waits before starting its next file.
		/// </summary>
		public bool IsQuestion { get; set; }

		/// <summary>
		/// Wraps Update so that no exception escapes the task. A cancellation only changes the
		/// status text; any other error shows a message box and sets the error status. The
		/// continuation UpdateEnd therefore always runs, and in a full update the patch run still
		/// starts after the client run has failed.
		/// </summary>
		private void UpdateStart(UpdateTypes type, string updateUrl, CancellationToken token)
		{
			try
			{
				Update(type, updateUrl, token);
			}
			catch (OperationCanceledException)
			{
				Info = _cancelText;
			}
			catch (Exception error)
			{
				MessageBox.Show("Ooops error " + error.Message);
				Info = _updateError;
			}
		}

		/// <summary>
		/// Runs on the UI thread because it is attached with FromCurrentSynchronizationContext, so
		/// it may touch controls directly. It fills both bars and clears IsBusy.
		/// InvalidateRequerySuggested makes WPF ask every RelayCommand's CanExecute again, which
		/// re-enables the start and check commands.
		/// </summary>
		private void UpdateEnd(Task obj)
		{
			ProgressFile = MaxProgressFile;
			ProgressFull = MaxProgressFull;
			IsBusy = false;
			CommandManager.InvalidateRequerySuggested();
			Cancel_Copy.Visibility = Visibility.Hidden;
			Cancel.Visibility = Visibility.Hidden;
			FullCheck.Visibility = Visibility.Visible;
			QuickCheck.Visibility = Visibility.Visible;
			Clan.IsEnabled = true;
			_cts = null;
		}

		/// <summary>
		/// Runs one update pass for one URL on a background thread. Any exception, including the
		/// OperationCanceledException from the token checks, goes up to UpdateStart. The bar moves
		/// by 2, 5 and 3 to 10 during setup, then CheckFilesAsync and DownloadAndUnpacking each
		/// reset its range to their own file count.
		/// </summary>
		private void Update(UpdateTypes type, string updateUrl, CancellationToken token)
		{
				_updateUrl = updateUrl;
				ProgressFull = 0;


				Info = _initText;
				string filePath = SavePath;
				ProgressFull += 2;

				//Получаем json по клиенту 
				Info = _getUpdateInfo;
				// Update info must be fetched before anything else, because both the file list and
				// the folder tree come from its Folder.
				UpdateInfoModel updateInfo = DownloadUtills.GetUpdateInfo(_updateUrl);

				//Вычисляем список файлов
				List<FileModel> files = UpdateUtills.GetAllFileInfos(updateInfo.Folder, type, updateInfo.Folder.Name);
				token.ThrowIfCancellationRequested();
				ProgressFull += 5;
				//Создаем папки
				Info = _createFolders;
				// Creates the whole folder tree under SavePath before any file is fetched.
				// FileStream cannot create a file in a directory that does not exist, so downloads
				// into file.SavePath subfolders need this step first.
				FolderUtills.CheckOrCreateFolders(updateInfo.Folder, filePath);

				token.ThrowIfCancellationRequested();
				ProgressFull += 3;
				//Проверяем файлы которые уже есть
				Info = _checkFiles;
				// Runs synchronously despite its name. It returns only the files whose local copy
				// failed the check for this update type.
				FileModel[] filesForUpdate = CheckFilesAsync(files, filePath, type, token);
				token.ThrowIfCancellationRequested();
				//Скачиваем отсутствующие файлы
				if (filesForUpdate.Any())
				{
					DownloadAndUnpacking(filesForUpdate, token);
				}

				Info = !_hasError
					? _updateSuccess
					: _updateError;

				// Forces the big bar to full, whatever range the last phase had set.
				MaxProgressFull = 100;
				ProgressFull = 100;
		}

		/// <summary>
		/// Проверяет все файлы в списке возвращая не прошедшие проверку
		/// </summary>
		public FileModel[] CheckFilesAsync(IEnumerable<FileModel> files , string rootPath, UpdateTypes type, CancellationToken token)
		{
			MaxProgressFull = files.Count();
			ProgressFull = 0;
			List<FileModel> filesForUpdate = new List<FileModel>();

			foreach (FileModel file in files)
			{
				token.ThrowIfCancellationRequested();
				if (!UpdateUtills.CheckFile(rootPath, file, type))
				{
					filesForUpdate.Add(file);
				}
				ProgressFull++;
			}
			return filesForUpdate.ToArray();
		}

		/// <summary>
		/// Prepares new queues, a new retry set and a new completion source, starts the download
		/// worker and blocks this background thread. The bar range is the number of files, and
		/// UnpackingFiles moves it once per verified file, for example 3 files give 0 to 3.
		/// </summary>
		private void DownloadAndUnpacking(FileModel[] filesForUpdate, CancellationToken token)
		{
			_hasError = false;
			MaxProgressFull = filesForUpdate.Length;
			ProgressFull = 0;
			_tcsDownloadUnpacking = new TaskCompletionSource<int>();
			Task<int> downloadUnpacking = _tcsDownloadUnpacking.Task;
			_downloadQueue = new Queue<FileModel>(filesForUpdate);
			_unpackingQueue = new Queue<FileModel>();
			_retriedFiles = new HashSet<FileModel>();
			Task.Factory.StartNew(() => DownloadFiles(token), token);
			// Wait returns when a worker completes the source. If the token is cancelled first, it
			// throws OperationCanceledException, which UpdateStart shows as cancelled.
			downloadUnpacking.Wait(token);
			// A worker completes the source with 0 on cancellation, so Wait can return normally.
			// This check still turns that case into a cancellation.
			token.ThrowIfCancellationRequested();
		}

		/// <summary>
		/// The download worker. It takes files from _downloadQueue one at a time and hands each
		/// finished archive to the unpacker, starting that worker if it is idle. The empty check
		/// and the IsDownload reset happen in the same locked block. A file that the unpacker sends
		/// back is therefore either picked up by this loop or makes the unpacker start a new
		/// downloader.
		/// </summary>
		private void DownloadFiles(CancellationToken token)
		{
			allBytes = 0;
			// reset count of downloaded bytes
			bytesReceivedAtLastTick = 0;

			// create timer
			System.Timers.Timer downloadTimer = CreateDownloadTimer();
			downloadTimer.Start();

			IsDownload = true;
			while (true)
			{
				FileModel file;
				lock (_queueLock)
				{
					if (!_downloadQueue.Any())
					{
						IsDownload = false;
						break;
					}
					file = _downloadQueue.Dequeue();
				}
				try
				{
					// Polls once per second while a question dialog is open, so no new download
					// starts under the dialog.
					while (IsQuestion)
					{
						Thread.Sleep(1000);
						continue;
					}
					token.ThrowIfCancellationRequested();
					Info = new LocString("Качаем " + file.Name, "Download " + file.Name, "Parsisiųsti " + file.Name);

					// Remote archive is file.Name plus ".zip" under file.Path on the update URL.
					// The local copy goes to the same name under file.SavePath in SavePath.
					string remotePath = System.IO.Path.Combine(_updateUrl, file.Path, file.Name + ".zip");
					string savePath = System.IO.Path.Combine(SavePath, file.SavePath, file.Name + ".zip");

					Download(savePath, remotePath, file, token);
					Info = new LocString("Cкачали " + file.Name, "Downloaded " + file.Name, "Parsisiųsti " + file.Name);
					token.ThrowIfCancellationRequested();
					// The enqueue and the IsUnpacking test share the lock with the unpacker's
					// empty check. A file added here is either taken by the running unpacker or
					// triggers a new one.
					lock (_queueLock)
					{
						_unpackingQueue.Enqueue(file);
						if (!IsUnpacking)
						{
							IsUnpacking = true;
							Task.Factory.StartNew(() => UnpackingFiles(token), token);
						}
					}
				}
				catch (OperationCanceledException)
				{
					_tcsDownloadUnpacking.TrySetResult(0);
					IsDownload = false;
					downloadTimer.Stop();
					DownloadSpeed = string.Empty;
					downloadTimer.Dispose();
					return;
				}
				catch (Exception error)
				{
					this._hasError = true;
					var info = new LocString("Не удалось скачать " + file.Name, "Error download " + file.Name, "Klaida atsisiunčiant " + file.Name);
					Info = info;
					string brokenZip = System.IO.Path.Combine(SavePath, file.SavePath, file.Name + ".zip");
					if (File.Exists(brokenZip))
						File.Delete(brokenZip);  //то удаляем
					MessageBox.Show(info.GetLocStr);
				}
			}
			// Reached only when the queue was found empty, so the timer can be stopped here.
			downloadTimer.Stop();
			DownloadSpeed = string.Empty;
			downloadTimer.Dispose();
			//Сохраняем результат только если очередь драйнулась вхлам. 
			TryFinish();
		}

		/// <summary>
		/// Ticks on a thread-pool thread every second and turns the bytes received since the last
		/// tick into megabytes per second. Example: allBytes going from 10485760 to 15728640 gives
		/// a delta of 5242880, shown as 5.00 Mb/s.
		/// </summary>
		private System.Timers.Timer CreateDownloadTimer()
		{
			var downloadTimer = new System.Timers.Timer {Interval = 1000 /* 1 sec */};
			downloadTimer.Elapsed += (o, op) =>
			{
				// calculate download speed
				ulong all = allBytes;
				ulong delta = all - bytesReceivedAtLastTick;
				DownloadSpeed = $"{(((double)delta/1024/1024)):0.00} Mb/s";
				bytesReceivedAtLastTick = all;
			};
			return downloadTimer;
		}

		/// <summary>
		/// The unpacking worker. It extracts each archive into its folder and verifies the result
		/// with a full check. On success it deletes the archive and moves the big bar. On a first
		/// failure it sends the file back for a new download, and on a second failure it reports an
		/// error. Like DownloadFiles, it clears its flag in the same locked block as the empty
		/// check.
		/// </summary>
		private void UnpackingFiles(CancellationToken token)
		{
			IsUnpacking = true;
			while (true)
			{
				FileModel file;
				lock (_queueLock)
				{
					if (!_unpackingQueue.Any())
					{
						IsUnpacking = false;
						break;
					}
					file = _unpackingQueue.Dequeue();
				}
				try
				{
					
					token.ThrowIfCancellationRequested();
					Info = new LocString("Распаковаем " + file.Name, "Unpacking " + file.Name, "Išpakavimas " + file.Name);

					// Archives unpack into the file's SavePath folder. The archive is the same
					// path as the file plus ".zip".
					string fileFolderPath = System.IO.Path.Combine(SavePath, file.SavePath);

					string filePath = System.IO.Path.Combine(fileFolderPath, file.Name);
					Unpacking(fileFolderPath, filePath, token);
					Info = new LocString("Проверяем " + file.Name, "Checking " + file.Name, "Tikrinimas " + file.Name);
					// Verification always uses UpdateTypes.Full, even during a quick run.
					bool result = UpdateUtills.CheckFile(SavePath, file, UpdateTypes.Full, true);
					
					if (result)
					{
						File.Delete(filePath + ".zip");
					}
					else
					{
						// A first failure adds the file to _retriedFiles and puts it back in the
						// download queue. A second failure throws InvalidDataException, which
						// leaves the lock and is handled by the general catch below.
						lock (_queueLock)
						{
							//Второй раз не качаем: файл с сервера не проходит проверку
							if (!_retriedFiles.Add(file))
								throw new InvalidDataException(file.Name);
							_downloadQueue.Enqueue(file);
							// Restarts the downloader only if its loop has already ended. A
							// running loop picks the file up by itself.
							if (!IsDownload)
							{
								IsDownload = true;
								Task.Factory.StartNew(() => DownloadFiles(token), token);
							}
						}

						// Skips the progress step and the success text, because the file has not
						// been verified yet.
						continue;
					}
					
					Info = new LocString("Успешно " + file.Name, "Success " + file.Name, "Sėkmė " + file.Name);
					ProgressFull++;
					token.ThrowIfCancellationRequested();
				}
				catch (OperationCanceledException)
				{
					_tcsDownloadUnpacking.TrySetResult(0);
					IsUnpacking = false;
					return;
				}
				catch (Exception error)
				{
					_hasError = true;
					var info = new LocString("Не удалось распаковать " + file.Name, "Error unpacking " + file.Name, "Klaida išpakuojant " + file.Name);
					Info = info;
					string brokenZip = System.IO.Path.Combine(SavePath, file.SavePath, file.Name + ".zip");
					if (File.Exists(brokenZip))
						File.Delete(brokenZip);  //то удаляем
					MessageBox.Show(info.GetLocStr);
				}
			}
			//Сохраняем результат только если очередь драйнулась вхлам. 
			TryFinish();
		}

		/// <summary>
		/// Streams one archive to disk in 2048-byte chunks. If part of the file already exists, it
		/// asks for the rest with a Range header and appends; otherwise it creates the file. The
		/// small bar's maximum is the response length plus the bytes already on disk. Example: with
		/// nothing on disk and 4000000 bytes to fetch, after 1000000 bytes the bar shows 25%.
		/// </summary>
		private void Download(string savePath, string remotePath, FileModel file, CancellationToken token, bool retry = true)
		{
			try
			{
				long startBytes = 0;
				var request = (HttpWebRequest) WebRequest.Create(remotePath);
				request.Credentials = CredentialCache.DefaultCredentials;
				if (File.Exists(savePath))
				{
					startBytes = new FileInfo(savePath).Length;
				}
				request.AddRange(startBytes);
				using (var response = (HttpWebResponse) request.GetResponse())
				{
					using (Stream str = response.GetResponseStream())
					{
						long rangeLength = response.ContentLength;
						// FileMode.Create truncates any old file when starting from zero.
						// FileMode.Append keeps the existing bytes when resuming.
						using (FileStream output = startBytes == 0 ? new FileStream(savePath, FileMode.Create, FileAccess.Write, FileShare.None) : new FileStream(savePath, FileMode.Append, FileAccess.Write, FileShare.None))
						{
							int readCount;
							var buffer = new byte[2048];
							MaxProgressFile = rangeLength + startBytes;
							while ((readCount = str.Read(buffer, 0, buffer.Length)) > 0)
							{
								token.ThrowIfCancellationRequested();
								output.Write(buffer, 0, readCount);
								// output.Length includes bytes from an earlier partial download,
								// so the bar and percent count the whole archive.
								ProgressFile = output.Length;
								var procent = (int) (ProgressFile * 100 / MaxProgressFile);
								DownloadInfo = new LocString($"Скачивание {file.Name} {procent}%", $"Downloading {file.Name} {procent}%", $"Atsisiuntimas {file.Name} {procent}%");
								// Added without a lock; the speed timer only reads this total.
								allBytes += (ulong)readCount;
							}
							DownloadInfo = null;
						}
					}
				}
			}
			catch (Exception err)
			{
				// The catch takes every exception, cancellation included. The first failure
				// deletes the partial file and starts over once from zero with retry off. The
				// second failure rethrows, so a cancellation still reaches the caller as
				// OperationCanceledException.
				if (retry)
				{
					if (File.Exists(savePath))
					{
						File.Delete(savePath);
					}

					Download(savePath, remotePath, file,token, false);
				}
				else
				{
					throw err;
				}
			}
		}

		/// <summary>
		/// Uses Ionic.Zip to extract every entry of the archive into the folder, overwriting
		/// existing files without asking. The token is checked between entries, so a cancel can
		/// leave an archive partly extracted.
		/// </summary>
		private static void Unpacking(string fileFolderPath, string filePath, CancellationToken token)
		{
			using (ZipFile zip = ZipFile.Read(filePath + ".zip"))
			{
				foreach (ZipEntry e in zip)
				{
					token.ThrowIfCancellationRequested();
					e.Extract(fileFolderPath, ExtractExistingFileAction.OverwriteSilently);
				}
			}
		}
		
		/// <summary>
		/// Each worker calls this when its loop ends. The source is completed with 1 only when
		/// neither worker is running anymore, and TrySetResult does nothing if it is already set.
		/// </summary>
		private void TryFinish()
		{
			if (!IsDownload && !IsUnpacking)
			{
				_tcsDownloadUnpacking.TrySetResult(1);
			}
		}

		/// <summary>
		/// Raises IsQuestion for as long as the modal box is open, which makes the download worker
		/// wait before its next file. Returns true only for Yes.
		/// </summary>
		public bool AskQuestion(string message)
		{
			IsQuestion = true;
			MessageBoxResult ret = MessageBox.Show(message, "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
			IsQuestion = false;
			return ret == MessageBoxResult.Yes;
		}


		/// <summary>
		/// Reads a text file from the link and parses it as an integer. Any network or parse
		/// failure returns 0.
		/// </summary>
		private int GetRemoteVersion(string link)
		{
			try
			{
				using (var wb = new WebClient())
				{
					return Convert.ToInt32(wb.DownloadString(System.IO.Path.Combine(link, "updaterver.txt")));
				}
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Downloads the remote file into the current working directory under the bare file name.
		/// It returns whether that file exists afterwards, and returns false on any exception.
		/// </summary>
		private bool DownloadFile(string link, string fileName)
		{
			try
			{
				using (var wb = new WebClient())
				{

					wb.DownloadFile(System.IO.Path.Combine(link, fileName), fileName);
					if (File.Exists(fileName))
					{
						return true;
					}
					else
					{
						return false;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		#region ComandsProp

		private bool _isBusy;

		/// <summary>
		/// FullProc also depends on IsBusy, so both names are raised here.
		/// </summary>
		public bool IsBusy
		{
			get { return _isBusy; }
			set
			{
				_isBusy = value;
				OnPropertyChanged("IsBusy");
				OnPropertyChanged("FullProc");
			}
		}

		public ICommand ExitCommand { get; set; }

		public ICommand TrayCommand { get; set; }

		public ICommand OpenFromTrayCommand { get; set; }

		public ICommand CancelCommand { get; set; }

		public ICommand QuickCommand { get; set; }

		public ICommand FullCommand { get; set; }

		public ICommand StartCommand { get; set; }

		#endregion

		/// <summary>
		/// The order matters. The resolve handler is registered before InitializeComponent, so the
		/// taskbar library can be loaded from resources when the XAML needs it. The config is
		/// fetched before the window is built because Title and the news come from it, and
		/// GetUpdateConfig ends the process if the fetch fails.
		/// </summary>
		public MainWindow()
		{
			//Устанавливаем резолв что бы достать библиотеку ручками
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
			//Запрашиваем конфиг файл
			_updateConfig = GetUpdateConfig();
			InitializeComponent();
			//Слайдер новостей
			Title = _updateConfig.UpdaterTitle;
			CreateNews();
			//Создаем вью локализации
			Localizations = new LocalizationsViewModel();
			Localizations.LanguageChanged += LocalizationsOnLanguageChanged;
			//Проставляем галочку на текущий язык
			SetLanguage();
			//Создаем действия кнопок
			CreateCommands();
			// Bindings in the XAML resolve against this window's own properties.
			DataContext = this;
			Info = _startText;

		}

		/// <summary>
		/// Called only when normal assembly lookup fails. A request whose name contains the taskbar
		/// library's name is served from the raw assembly bytes stored in resources. Any other
		/// request gets null, so the load fails as usual.
		/// </summary>
		private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (args.Name.Contains("Hardcodet"))
			{
				return Assembly.Load(Updater.Properties.Resources.Hardcodet_Wpf_TaskbarNotification);
			}

			return null;
		}

		/// <summary>
		/// Builds the news view models on a thread-pool task from the config's news list, one
		/// trilingual title, body and link per item, and passes them to the slider. Any error is
		/// shown in a message box instead of stopping the window.
		/// </summary>
		private void CreateNews()
		{
			Task.Factory.StartNew(() =>
			{
				try
				{
					var newsList = new List<NewsItemViewModel>();
					foreach (DataContractModels.News news in _updateConfig.NewsList)
					{
						var model = new NewsItemViewModel
						{
							Title = new LocString(news.TitleRu, news.TitleEn, news.TitleLat),
							Body = new LocString(news.BodyRu, news.BodyEn, news.BodyLat),
							Link = new LocString(news.LinkRu, news.LinkEn, news.LinkLat)
						};
						newsList.Add(model);
					}
					Slider.Initialize(newsList);

				}
				catch (Exception error)
				{
					MessageBox.Show(error.Message);
				}

			});
		}

		/// <summary>
		/// Opens the link of the clicked news item in the current language, taken from the
		/// element's DataContext.
		/// </summary>
		private void News_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(((NewsItemViewModel)((FrameworkElement)sender).DataContext).Link.GetLocStr);
		}

		private void ShowMessage(string header, string text, bool quest = false)
		{
		}

		/// <summary>
		/// Lets the borderless window be dragged from the grid with the left mouse button.
		/// </summary>
		private void Grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if(e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
			{
				DragMove();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#region Bindings

		/// <summary>
		/// Builds the bound commands. CanExecute depends on IsBusy and on the four client radios,
		/// and WPF asks again after CommandManager.InvalidateRequerySuggested. Cancel is enabled
		/// only while busy. Quick check, full check and start need an idle window and a selected
		/// client.
		/// </summary>
		private void CreateCommands()
		{
			//Закрытие
			ExitCommand = new RelayCommand(o =>
			{
				TaskBarIco.Visibility = Visibility.Hidden;
				Settings.Default.Save();
				Application.Current.Shutdown();
			});
			//Кинуть в трей
			TrayCommand = new RelayCommand(o =>
			{
				// Balloon percent is ProgressFull * 100 / MaxProgressFull, for example 30 of 120
				// gives 25%.
				ShowStandardBalloon(ProgressFull * 100 / MaxProgressFull);
				WindowState = WindowState.Minimized;
			});
			//Достать из трея
			OpenFromTrayCommand = new RelayCommand(o =>
			{
				WindowState = WindowState.Normal;
			});
			//Отменить проверку/обновление
			CancelCommand = new RelayCommand(o =>
			{
				// The null-conditional call covers the time after UpdateEnd has set _cts to null.
				_cts?.Cancel();
			}, can => IsBusy);
			//Быстрая провека
			QuickCommand = new RelayCommand(o =>
			{
				StartUpdateTask(UpdateTypes.Quick);
			}, can => !IsBusy && (HFRadio.IsChecked.Value || ClassicRadio.IsChecked.Value || GVERadio.IsChecked.Value || X1Radio.IsChecked.Value));
			//Полная провека
			FullCommand = new RelayCommand(o =>
			{
				StartFullUpdateTask(UpdateTypes.Full);
			}, can => !IsBusy && (HFRadio.IsChecked.Value || ClassicRadio.IsChecked.Value || GVERadio.IsChecked.Value || X1Radio.IsChecked.Value));
			//Запуск игры
			StartCommand = new RelayCommand(o =>
			{
				StartGame();
			}, can => !IsBusy && (HFRadio.IsChecked.Value || ClassicRadio.IsChecked.Value || GVERadio.IsChecked.Value || X1Radio.IsChecked.Value));

		}

		/// <summary>
		/// Launches the executable at the configured relative path under SavePath. The first
		/// segment before '/' becomes the working directory: a path like a/b.exe starts in
		/// SavePath\a. Settings are saved and the launcher exits after the start. If the file is
		/// missing, only a message is shown.
		/// </summary>
		private void StartGame()
		{
			string path = GetCurrentGamePath();
			string pathDir = path.Split('/')[0];
			path = System.IO.Path.Combine(SavePath, path);
			if (!File.Exists(path))
			{
				MessageBox.Show("Not found l2.exe");
				return;
			}
			Process.Start(new ProcessStartInfo
			{
				FileName = path,
				WorkingDirectory = System.IO.Path.Combine(SavePath, pathDir)
			});

			Properties.Settings.Default.Save();
			Application.Current.Shutdown();

		}

		/// <summary>
		/// Fetches two language data files for the selected client family into the working
		/// directory. Each file that arrived replaces its copy under the client's system folder in
		/// SavePath. Each file is moved only if its own download succeeded, and any error in a
		/// branch is ignored.
		/// </summary>
		private void DownloadBat()
		{
			if (HFRadio.IsChecked == true) //Hf-System
			{
				try
				{
					bool downEN = DownloadFile(_updateConfig.ForceHf, "ProductName-e.dat");
					bool downRU = DownloadFile(_updateConfig.ForceHf, "ProductName-ru.dat");

					if (downEN)
					{
						string copyPathEN = System.IO.Path.Combine(SavePath, "System\\ProductName-e.dat");
						if (File.Exists(copyPathEN))
						{
							File.Delete(copyPathEN);
						}
						File.Move(@"ProductName-e.dat", copyPathEN);
					}

					if (downRU)
					{
						string copyPathRU = System.IO.Path.Combine(SavePath, "System\\ProductName-ru.dat");
						if (File.Exists(copyPathRU))
						{
							File.Delete(copyPathRU);
						}
						File.Move(@"ProductName-ru.dat", copyPathRU);
					}

				}
				catch (Exception)
				{
				}
			}
			else //Classic-System
			{
				try
				{
					bool downEN = DownloadFile(_updateConfig.ForceClassic, "ProductName_Classic-eu.dat");
					bool downRU = DownloadFile(_updateConfig.ForceClassic, "ProductName_Classic-ru.dat");

					if (downEN)
					{
						string copyPathEN = System.IO.Path.Combine(SavePath, "system_en\\ProductName_Classic-eu.dat");
						if (File.Exists(copyPathEN))
						{
							File.Delete(copyPathEN);
						}
						File.Move(@"ProductName_Classic-eu.dat", copyPathEN);
					}

					if (downRU)
					{
						string copyPathRU = System.IO.Path.Combine(SavePath, "system_ru\\ProductName_Classic-ru.dat");
						if (File.Exists(copyPathRU))
						{
							File.Delete(copyPathRU);
						}
						File.Move(@"ProductName_Classic-ru.dat", copyPathRU);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// For any client except HF, copies the folder for the current language over the shared
		/// text folders, first the classic set and then the plain set. The two tries are separate,
		/// so a failure in the first copy does not skip the second. For Lat, nothing is copied.
		/// </summary>
		private void MakeL2Text()
		{
			if (HFRadio.IsChecked != true)
			{
				try
				{
					switch (LangInfo.Lang)
					{
						case Languages.Rus:
							FolderUtills.DirectoryCopy(System.IO.Path.Combine(SavePath, "L2text_classic_ru"),
								System.IO.Path.Combine(SavePath, "L2text_classic"), true, true);
							break;
						case Languages.Eng:
							FolderUtills.DirectoryCopy(System.IO.Path.Combine(SavePath, "L2text_classic_en"),
								System.IO.Path.Combine(SavePath, "L2text_classic"), true, true);
							break;
						default:
							break;
					}
				}
				catch (Exception)
				{
				}
				try
				{
					switch (LangInfo.Lang)
					{
						case Languages.Rus:
							FolderUtills.DirectoryCopy(System.IO.Path.Combine(SavePath, "L2text_ru"),
								System.IO.Path.Combine(SavePath, "L2text"), true, true);
							break;
						case Languages.Eng:
							FolderUtills.DirectoryCopy(System.IO.Path.Combine(SavePath, "L2text_en"),
								System.IO.Path.Combine(SavePath, "L2text"), true, true);
							break;
						default:
							break;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Picks the start path from the config by client and language, with Lat using the English
		/// path. Clients other than HF and X1 get an empty string, which StartGame reports as not
		/// found.
		/// </summary>
		private string GetCurrentGamePath()
		{
			if (HFRadio.IsChecked == true) //Hf-System
			{
				switch (LangInfo.Lang)
				{
					case Languages.Rus:
						return _updateConfig.ClassicGameStartPathRu;
					case Languages.Eng:
					case Languages.Lat:
						return _updateConfig.ClassicGameStartPathEng;
					default:
						return System.IO.Path.Combine(SavePath, "system");
				}
			}

			if (X1Radio.IsChecked == true) //Interlude
			{
				switch (LangInfo.Lang)
				{
					case Languages.Rus:
						return _updateConfig.InterludeGameStartPathRu;
					case Languages.Eng:
					case Languages.Lat:
						return _updateConfig.InterludeGameStartPathEng;
					default:
						return System.IO.Path.Combine(SavePath, "system");
				}
			}

			return "";
		}
		/// <summary>
		/// Patch URL for the selected client, taking the clan variant when the Clan box is checked.
		/// Returns an empty string when neither HF nor X1 is selected.
		/// </summary>
		public string GetPatchPath()
		{
			if (HFRadio.IsChecked == true)//HF
			{
				return Clan.IsChecked == true ? _updateConfig.ClassicPatchClanPath : _updateConfig.ClassicPatchPath;
			}

			if (X1Radio.IsChecked == true)
			{
				return Clan.IsChecked == true ? _updateConfig.InterludePatchClanPath : _updateConfig.InterludePatchPath;
			}

			return "";
		}

		/// <summary>
		/// Full client download URL for HF or X1, or an empty string for any other selection.
		/// </summary>
		public string GetClientPath()
		{
			if (HFRadio.IsChecked == true)//HF
			{
				return _updateConfig.ClassicClientPath;
			}

			if (X1Radio.IsChecked == true)
			{
				return _updateConfig.InterludeClientPath;
			}
			return "";
		}

		/// <summary>
		/// Cancels any earlier run, creates a new token source, swaps the check button for its
		/// cancel button and locks the Clan box. The patch URL is read here on the UI thread,
		/// because GetPatchPath reads WPF controls, which only their own thread may touch.
		/// UpdateEnd then runs on this same UI context.
		/// </summary>
		private void StartUpdateTask(UpdateTypes type)
		{
			IsBusy = true;
			_cts?.Cancel();
			// can't reuse a CancellationTokenSource
			_cts = new CancellationTokenSource();
			CancellationToken token = _cts.Token;
			switch (type)
			{
				case UpdateTypes.Quick:
					Cancel.Visibility = Visibility.Visible;
					QuickCheck.Visibility = Visibility.Hidden;
					break;
				case UpdateTypes.Full:
					Cancel_Copy.Visibility = Visibility.Visible;
					FullCheck.Visibility = Visibility.Hidden;
					break;
			}
			Clan.IsEnabled = false;
			string patchUrl = GetPatchPath();
			Task.Factory.StartNew(() => 
			{
				UpdateStart(type, patchUrl, token);

			}, token).ContinueWith(UpdateEnd, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Same setup as StartUpdateTask, but the task first updates from the full client URL and
		/// then from the patch URL, using the same token. Both URLs are read on the UI thread
		/// before the task starts.
		/// </summary>
		private void StartFullUpdateTask(UpdateTypes type)
		{
			IsBusy = true;
			_cts?.Cancel();
			// can't reuse a CancellationTokenSource
			_cts = new CancellationTokenSource();
			CancellationToken token = _cts.Token;
			switch (type)
			{
				case UpdateTypes.Quick:
					Cancel.Visibility = Visibility.Visible;
					QuickCheck.Visibility = Visibility.Hidden;
					break;
				case UpdateTypes.Full:
					Cancel_Copy.Visibility = Visibility.Visible;
					FullCheck.Visibility = Visibility.Hidden;
					break;
			}
			Clan.IsEnabled = false;
			string patchUrl = GetPatchPath();
			string clientPath = GetClientPath();
			Task.Factory.StartNew(() =>
			{
				UpdateStart(type, clientPath, token);
				UpdateStart(type, patchUrl, token);

			}, token).ContinueWith(UpdateEnd, TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Deletes any leftover helper executable, then compares the config's updater version with
		/// VERSION. When the config's version is higher, it downloads the helper and starts it with
		/// three quoted arguments: the update path, this assembly's name with .exe, and the entry
		/// executable's file name. The launcher then shuts down. Every exception is swallowed.
		/// </summary>
		private void SelfUpdate()
		{
			try
			{
				string fileName = "upd.exe";
				if (File.Exists(fileName))
				{
					File.Delete(fileName);
				}

				if (_updateConfig.UpdaterVersion > VERSION)
				{
					var notify = new NotificationWindow(_infoTitle.GetLocStr, _selfUpdateStr.GetLocStr);
					notify.ShowDialog();
					if (DownloadFile(_updateConfig.SelfUpdatePath, fileName))
					{
						string upd = Application.ResourceAssembly.GetName().Name + ".exe";
						string app = System.IO.Path.GetFileName(Assembly.GetEntryAssembly().Location);
						Process.Start(fileName, "\"" + _updateConfig.SelfUpdatePath + "\" \"" + upd + "\" \"" + app + "\"");
						Application.Current.Shutdown();
					}
					else
					{
						var notify2 = new NotificationWindow(_errorTitle.GetLocStr, "upd not found, self update canceled");
						notify2.ShowDialog();
					}
				}
			}
			catch
			{
			}
		}

		#endregion

		#region Localization

		//События при обновлении языка
		public LocalizationsViewModel Localizations { get; }

		private void LocalizationsOnLanguageChanged(object sender, EventArgs e)
		{
			SetLocalization();
		}

		/// <summary>
		/// Raises Info and DownloadSpeed again so the bound text is rendered in the new language.
		/// It then calls the matching language handler with null arguments to relabel the controls.
		/// A language value outside the three cases throws.
		/// </summary>
		public void SetLocalization()
		{
			OnPropertyChanged("Info");
			OnPropertyChanged("DownloadSpeed");
			Slider.ChangeLang();
			switch (LangInfo.Lang)
			{
				case Languages.Rus:
					radioButton_RUS_Checked(null,null);
					break;

				case Languages.Eng:
					radioButton_ENG_Checked(null, null);
					break;

				case Languages.Lat:
					ItRadio_Checked(null, null);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Saves the language, sets LangInfo.Lang and writes Russian labels on every control.
		/// Folder boxes are relabelled only while their client path is unset, so a chosen path
		/// stays visible.
		/// </summary>
		private void radioButton_RUS_Checked(object sender, RoutedEventArgs e)
		{
			Settings.Default.Lang = (int)Languages.Rus;
			LangInfo.Lang = Languages.Rus;
			OnPropertyChanged("Info");
			Cancel.Content = "Отмена";
			Cancel_Copy.Content = "Отмена";
			TrayQC.Header = "Быстрая проверка";
			TrayFC.Header = "Полная проверка";
			TrayStart.Header = "Старт";
			TrayExit.Header = "Выход";
			StartButton.Content = "НАЧАТЬ ИГРУ";
			FullCheck.Content = "Полная проверка";
			QuickCheck.Content = "Быстрая проверка";
			About.Content = "Описание";
			Choose.Text = "ВЫБЕРИТЕ ";
			Client.Text = "КЛИЕНТ";
			Site.Content = "Главная";
			Forum.Content = "Форум";
			Reg.Content = "Регистрация";
			Donations.Content = "Пожертвования";
			ChooseServer.Text = "Выберите сервер";
			Subscribe.Text = "Подписывайтесь на нас";
			Clan.Content = "Клан-патч";
			NewsTitle.Text = "Последние новости";
			if (string.IsNullOrEmpty(Settings.Default.ClassicPath))
			{
				ClassicFolder.Text = "Выберите путь к клиенту игры";
			}

			if (string.IsNullOrEmpty(Settings.Default.HFPath))
			{
				HFFolder.Text = "Выберите путь к клиенту игры";
			}

			if (string.IsNullOrEmpty(Settings.Default.X1path))
			{
				X1Folder.Text = "Выберите путь к клиенту игры";
			}

			if (string.IsNullOrEmpty(Settings.Default.GVEPath))
			{
				GVEFolder.Text = "Выберите путь к клиенту игры";
			}

			Slider.ChangeLang();
		}

		/// <summary>
		/// English counterpart of the Russian handler, with the same rule for the folder boxes.
		/// </summary>
		private void radioButton_ENG_Checked(object sender, RoutedEventArgs e)
		{
			Settings.Default.Lang = (int)Languages.Eng;
			LangInfo.Lang = Languages.Eng;
			OnPropertyChanged("Info");
			Choose.Text = "CHOOSE ";
			Client.Text = "CLIENT";
			Cancel.Content = "Cancel";
			Cancel_Copy.Content = "Cancel";
			TrayQC.Header = "Quick check";
			TrayFC.Header = "Full check";
			TrayStart.Header = "Start";
			TrayExit.Header = "Exit";
			StartButton.Content = "START GAME";
			FullCheck.Content = "Full check";
			QuickCheck.Content = "Quick check";
			About.Content = "Description";
			Site.Content = "Site";
			Forum.Content = "Forum";
			Reg.Content = "Registration";
			Donations.Content = "Donations";
			ChooseServer.Text = "Choose server";
			Subscribe.Text = "Subscribe us";
			NewsTitle.Text = "Last news";
			Clan.Content = "Clan patch";

			if (string.IsNullOrEmpty(Settings.Default.ClassicPath))
			{
				ClassicFolder.Text = "Choose the path to the game client";
			}

			if (string.IsNullOrEmpty(Settings.Default.HFPath))
			{
				HFFolder.Text = "Choose the path to the game client";
			}

			if (string.IsNullOrEmpty(Settings.Default.X1path))
			{
				X1Folder.Text = "Choose the path to the game client";
			}

			if (string.IsNullOrEmpty(Settings.Default.GVEPath))
			{
				GVEFolder.Text = "Choose the path to the game client";
			}



			Slider.ChangeLang();
		}

		/// <summary>
		/// Sets fewer controls than the other two handlers. Cancel_Copy, About, Donations,
		/// NewsTitle, Choose, Client and Clan keep the text of the language shown before.
		/// </summary>
		private void ItRadio_Checked(object sender, RoutedEventArgs e)
		{
			Settings.Default.Lang = (int)Languages.Lat;
			LangInfo.Lang = Languages.Lat;
			OnPropertyChanged("Info");
			Cancel.Content = "ATŠAUKTI";
			TrayQC.Header = "GREITAS PATIKRINIMAS";
			TrayFC.Header = "VISAS PATIKRINIMAS";
			TrayStart.Header = "PRADĖTI ŽAIDIMĄ";
			TrayExit.Header = "IŠEITI";
			StartButton.Content = "PRADĖTI ŽAIDIMĄ";
			FullCheck.Content = "VISAS PATIKRINIMAS";
			QuickCheck.Content = "GREITAS PATIKRINIMAS";
			Site.Content = "Svetainė";
			Forum.Content = "Forumas";
			Reg.Content = "Kabinetas";
			ChooseServer.Text = "Pasirinkite serverį";
			Subscribe.Text = "Prenumeruokite mus";

			if (string.IsNullOrEmpty(Settings.Default.ClassicPath))
			{
				ClassicFolder.Text = "Pasirinkite kelią į žaidimo klientą";
			}

			if (string.IsNullOrEmpty(Settings.Default.HFPath))
			{
				HFFolder.Text = "Pasirinkite kelią į žaidimo klientą";
			}

			if (string.IsNullOrEmpty(Settings.Default.X1path))
			{
				X1Folder.Text = "Pasirinkite kelią į žaidimo klientą";
			}

			if (string.IsNullOrEmpty(Settings.Default.GVEPath))
			{
				GVEFolder.Text = "Pasirinkite kelią į žaidimo klientą";
			}


			Slider.ChangeLang();
		}

		/// <summary>
		/// Maps the saved integer to the matching radio button. An unknown value leaves all three
		/// radios unchanged.
		/// </summary>
		private void SetLanguage()
		{
			var lang = (Languages)Settings.Default.Lang;
			switch (lang)
			{
				case Languages.Rus:
					RusRadio.IsChecked = true;
					EngRadio.IsChecked = false;
					LatRadio.IsChecked = false;
					break;
				case Languages.Eng:
					RusRadio.IsChecked = false;
					EngRadio.IsChecked = true;
					LatRadio.IsChecked = false;
					break;
				case Languages.Lat:
					RusRadio.IsChecked = false;
					EngRadio.IsChecked = false;
					LatRadio.IsChecked = true;
					break;
				default:
					return;
			}
		}

		#endregion

		private void CreateDesktopShortCut()
		{
		}

		/// <summary>
		/// Shows the percent rounded to a whole number in a balloon on the tray icon.
		/// </summary>
		private void ShowStandardBalloon(double proc)
		{
			string header = "Progress";
			string text = $"{proc:0}%";
			TaskBarIco.ShowBalloonTip(header, text, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);
		}


		#region bindingprop

		public SliderViewModel Slider { get; } = new SliderViewModel();

		// Label 3 display text
		private LocString _info;

		public LocString Info
		{
			get {return _info; }
			set
			{
				_info = value;
				OnPropertyChanged("Info");
			}
		}

		//Label 4 display text
		private LocString _downloadInfo;

		private string _downloadSpeed;

		public string DownloadSpeed
		{
			get { return _downloadSpeed; }
			set
			{
				_downloadSpeed = value;
				OnPropertyChanged("DownloadSpeed");
			}
		}

		/// <summary>
		/// Returns null whenever no run is active, so the last per-file download text is not shown
		/// after a run.
		/// </summary>
		public LocString DownloadInfo
		{
			get
			{
				if (!IsBusy)
				{
					return null;
				}
				return _downloadInfo;
			}
			set
			{
				_downloadInfo = value;
				OnPropertyChanged("DownloadInfo");
			}
		}
		//Большой прогрессбар
		private double _progressFull = 100;

		/// <summary>
		/// FullProc is derived from this value, so a change here raises both names.
		/// </summary>
		public double ProgressFull
		{
			get { return _progressFull; }
			set
			{
				_progressFull = value;
				OnPropertyChanged("ProgressFull");
				OnPropertyChanged("FullProc");
			}
		}

		//Маленький прогрессбар
		private double _progressFile = 100;

		public double ProgressFile
		{
			get { return _progressFile; }
			set
			{
				_progressFile = value;
				OnPropertyChanged("ProgressFile");
			}
		}

		/// <summary>
		/// Whole percent of the big bar while busy, for example 45 of 180 gives 25%. When idle it
		/// returns an empty string.
		/// </summary>
		public string FullProc
		{
			get
			{
				if (IsBusy)
				{
					return $"{(int) (ProgressFull/MaxProgressFull*100)}%";
				}
				return string.Empty;
			}
		}

		//Максимальное значение маленького прогрессбара (на случай если файл не будет иметь размер в 100кб)
		//Установим его в размер в скачиваемого архива
		private double _maxProgressFile = 100;

		public double MaxProgressFile
		{
			get { return _maxProgressFile; }
			set
			{
				_maxProgressFile = value;
				OnPropertyChanged("MaxProgressFile");
			}
		}

		private double _maxProgressFull = 100;

		public double MaxProgressFull
		{
			get { return _maxProgressFull; }
			set
			{
				_maxProgressFull = value;
				OnPropertyChanged("MaxProgressFull");
			}
		}

		#endregion

		#region newReq
		/// <summary>
		/// Compared with the config's UpdaterVersion in SelfUpdate to decide whether a newer
		/// launcher exists.
		/// </summary>
		private const int VERSION = 1;
		/// <summary>
		/// Address the launch config is fetched from in GetUpdateConfig.
		/// </summary>
		private const string FIRST_LINK = "http://updater.example/game";
		//Запрашиваем конфиг 
		private readonly UpdateConfig _updateConfig = new UpdateConfig();

		/// <summary>
		/// Without a config the launcher cannot run: on failure it shows the error and ends the
		/// process with Environment.Exit. The final return only satisfies the compiler.
		/// </summary>
		private UpdateConfig GetUpdateConfig()
		{
			try
			{
				return DownloadUtills.GetUpdateConfig(FIRST_LINK);
			}
			catch (Exception error)
			{
				//Конфиг не получен, выходим
				MessageBox.Show("Config not found, stop working.... [" + error.Message +"]");
				Environment.Exit(0);
			}
			return new UpdateConfig();
		}
		#endregion

		#region updmetod

		/// <summary>
		/// Runs after the first render: self-update check, restore the saved paths and client
		/// radios, then start a quick check automatically if a client is selected.
		/// </summary>
		private void Window_ContentRendered(object sender, EventArgs e)
		{
			SelfUpdate();
			SetPath();
			if (ClassicRadio.IsChecked.Value || HFRadio.IsChecked.Value || GVERadio.IsChecked.Value || X1Radio.IsChecked.Value)
			{
				StartUpdateTask(UpdateTypes.Quick);
			}

		}
		#endregion

		private void OnTimedEvent(object sender, ElapsedEventArgs e)
		{
			MessageBox.Show("Test");
			Application.Current.Shutdown();
		}

		private static System.Timers.Timer aTimer;

		/// <summary>
		/// Reads the response at the URL line by line into a list.
		/// </summary>
		private List<string> GetFileAllStr(string FileUrl)
		{
			var listToRet = new List<string>();
			HttpWebResponse response = (WebRequest.Create(FileUrl) as HttpWebRequest).GetResponse() as HttpWebResponse;
			using (var stream = new StreamReader(response.GetResponseStream()))
			{
				while (!stream.EndOfStream)
					listToRet.Add(stream.ReadLine());
			}
			response.Close();
			return listToRet;
		}

		/// <summary>
		/// Returns only the last line of the response, or an empty string if it has none.
		/// </summary>
		private string GetFileStr(string FileUrl)
		{
			string str = string.Empty;
			HttpWebResponse response = (WebRequest.Create(FileUrl) as HttpWebRequest).GetResponse() as HttpWebResponse;
			using (var stream = new StreamReader(response.GetResponseStream()))
			{
				while (!stream.EndOfStream)
					str = stream.ReadLine();
			}
			response.Close();
			return str;
		}

		/// <summary>
		/// The fixed site links open through the shell in the default handler.
		/// </summary>
		private void Site_Click(object sender, RoutedEventArgs e)
		{
			Process.Start("https://gamesite.example");

		}

		private void Forum_Click(object sender, RoutedEventArgs e)
		{
			Process.Start("https://gamesite.example/wiki/main/");

		}

		private void Reg_Click(object sender, RoutedEventArgs e)
		{
			Process.Start("https://gamesite.example/register");

		}

		private void Vk_Click(object sender, RoutedEventArgs e)
		{
			Process.Start("https://gamesite.example/files/");

		}

		private void discord_Click(object sender, RoutedEventArgs e)
		{
			Process.Start("https://discordapp.com/invite/example");

		}


		/// <summary>
		/// Shows each saved folder. Every non-empty path also overwrites SavePath, so the last one
		/// set in the order Classic, HF, X1, GVE is used. The saved radio states are restored after
		/// that.
		/// </summary>
		private void SetPath()
		{
			if (Settings.Default.ClassicPath != "")
			{
				ClassicFolder.Text = Settings.Default.ClassicPath;
				SavePath = Settings.Default.ClassicPath;
			}


			if (Settings.Default.HFPath != "")
			{
				HFFolder.Text = Settings.Default.HFPath;
				SavePath = Settings.Default.HFPath;

			}


			if (Settings.Default.X1path != "")
			{
				X1Folder.Text = Settings.Default.X1path;
				SavePath = Settings.Default.X1path;

			}

			if (Settings.Default.GVEPath != "")
			{
				GVEFolder.Text = Settings.Default.GVEPath;
				SavePath = Settings.Default.GVEPath;

			}

			ClassicRadio.IsChecked = Settings.Default.ClassicRadio;
			HFRadio.IsChecked = Settings.Default.HFRadio;
			GVERadio.IsChecked = Settings.Default.gveRadio;
			X1Radio.IsChecked = Settings.Default.x1radio;

		}

		/// <summary>
		/// On the first selection, asks for the client folder. Cancelling unchecks the radio and
		/// keeps the earlier settings. Once a folder is known, it becomes SavePath, and this client
		/// is saved as the only selected one.
		/// </summary>
		private void gameRadioClassic_Checked(object sender, RoutedEventArgs e)
		{
			if (Settings.Default.ClassicPath == "")
			{
				var dlg = new Forms.FolderBrowserDialog();
				dlg.SelectedPath = AppDomain.CurrentDomain.BaseDirectory;
				var result = dlg.ShowDialog();

				if (result == Forms.DialogResult.Cancel)
				{
					ClassicRadio.IsChecked = false;
					return;
				}
				Settings.Default.ClassicPath = dlg.SelectedPath;
				ClassicFolder.Text = Settings.Default.ClassicPath;
			}
			ClassicRadio.IsChecked = true;
			SavePath = Settings.Default.ClassicPath;
			Settings.Default.ClassicRadio = true;
			Settings.Default.HFRadio = false;
			Settings.Default.x1radio = false;
			Settings.Default.gveRadio = false;

		}

		/// <summary>
		/// Same flow as the Classic handler, and it also shows the classic folder panel instead of
		/// the Interlude one.
		/// </summary>
		private void gameRadioHF_Checked(object sender, RoutedEventArgs e)
		{
			if (Settings.Default.HFPath == "")
			{
				var dlg = new Forms.FolderBrowserDialog();
				dlg.SelectedPath = AppDomain.CurrentDomain.BaseDirectory;
				var result = dlg.ShowDialog();

				if (result == Forms.DialogResult.Cancel)
				{
					HFRadio.IsChecked = false;
					return;
				}
				Settings.Default.HFPath = dlg.SelectedPath;
				HFFolder.Text = Settings.Default.HFPath;
			}
			HFRadio.IsChecked = true;
			SavePath = Settings.Default.HFPath;
			Settings.Default.ClassicRadio = false;
			Settings.Default.HFRadio = true;
			Settings.Default.x1radio = false;
			Settings.Default.gveRadio = false;
			IntFolder.Visibility = System.Windows.Visibility.Hidden;
			ClassicFolders.Visibility = System.Windows.Visibility.Visible;
		}

		/// <summary>
		/// Same flow for X1, showing the Interlude folder panel and hiding the classic one.
		/// </summary>
		private void X1Radio_Checked(object sender, RoutedEventArgs e)
		{
			if (Settings.Default.X1path == "")
			{
				var dlg = new Forms.FolderBrowserDialog();
				dlg.SelectedPath = AppDomain.CurrentDomain.BaseDirectory;
				var result = dlg.ShowDialog();

				if (result == Forms.DialogResult.Cancel)
				{
					X1Radio.IsChecked = false;
					return;
				}
				Settings.Default.X1path = dlg.SelectedPath;
				X1Folder.Text = Settings.Default.X1path;
			}
			X1Radio.IsChecked = true;
			SavePath = Settings.Default.X1path;
			Settings.Default.ClassicRadio = false;
			Settings.Default.HFRadio = false;
			Settings.Default.x1radio = true;
			Settings.Default.gveRadio = false;
			IntFolder.Visibility = System.Windows.Visibility.Visible;
			ClassicFolders.Visibility = System.Windows.Visibility.Hidden;
		}

		/// <summary>
		/// Same flow for GVE, without changing the folder panels.
		/// </summary>
		private void GVERadio_Checked(object sender, RoutedEventArgs e)
		{
			if (Settings.Default.GVEPath == "")
			{
				var dlg = new Forms.FolderBrowserDialog();
				dlg.SelectedPath = AppDomain.CurrentDomain.BaseDirectory;
				var result = dlg.ShowDialog();

				if (result == Forms.DialogResult.Cancel)
				{
					GVERadio.IsChecked = false;
					return;
				}
				Settings.Default.GVEPath = dlg.SelectedPath;
				GVEFolder.Text = Settings.Default.GVEPath;
			}
			GVERadio.IsChecked = true;
			SavePath = Settings.Default.GVEPath;
			Settings.Default.ClassicRadio = false;
			Settings.Default.HFRadio = false;
			Settings.Default.x1radio = false;
			Settings.Default.gveRadio = true;
		}

		/// <summary>
		/// Lets the user pick a different Classic folder. Only OK changes the setting, the box text
		/// and SavePath.
		/// </summary>
		private void ClassicFolder_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new Forms.FolderBrowserDialog();
			dlg.SelectedPath = Settings.Default.ClassicPath;

			var result = dlg.ShowDialog();

			if (result == Forms.DialogResult.OK)
			{
				Settings.Default.ClassicPath = dlg.SelectedPath;
				ClassicFolder.Text = Settings.Default.ClassicPath;

		    	SavePath = Settings.Default.ClassicPath;
			}
		}

		private void HFFolder_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new Forms.FolderBrowserDialog();
			dlg.SelectedPath = Settings.Default.HFPath;
			var result = dlg.ShowDialog();

			if (result == Forms.DialogResult.OK)
			{
				Settings.Default.HFPath = dlg.SelectedPath;
				HFFolder.Text = Settings.Default.HFPath;

		    	SavePath = Settings.Default.HFPath;
			}
		}

		private void X1Folder_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new Forms.FolderBrowserDialog();
			dlg.SelectedPath = Settings.Default.X1path;
			var result = dlg.ShowDialog();

			if (result == Forms.DialogResult.OK)
			{
				Settings.Default.X1path = dlg.SelectedPath;
				X1Folder.Text = Settings.Default.X1path;

		    	SavePath = Settings.Default.X1path;
			}
		}

		private void GVEFolder_Click(object sender, RoutedEventArgs e)
		{
			var dlg = new Forms.FolderBrowserDialog();
			dlg.SelectedPath = Settings.Default.GVEPath;
			var result = dlg.ShowDialog();

			if (result == Forms.DialogResult.OK)
			{
				Settings.Default.GVEPath = dlg.SelectedPath;
				GVEFolder.Text = Settings.Default.GVEPath;

		    	SavePath = Settings.Default.GVEPath;
			}
		}

		/// <summary>
		/// The link buttons open URLs from the fetched config through the shell.
		/// </summary>
		private void VK_Click_1(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.VkLink);

		}

		private void Facebook_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.FBLink);
		}

		private void Telegram_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.TelegramLink);
		}

		private void Site_Click_1(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.SiteLink);
		}

		private void Forum_Click_1(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.ForumLink);
		}

		private void Cabinet_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.CabinetLink);
		}

		private void Disc_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.DiscordLink);
		}

		private void Reg_Click_1(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.RegLink);
		}
		private void Donations_Click(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.DonationLink);
		}

		private void VK_Click_2(object sender, RoutedEventArgs e)
		{
			Process.Start(_updateConfig.VkLink);
		}

		/// <summary>
		/// Opens the description page for HF or X1. If neither client is selected, nothing opens.
		/// </summary>
		private void About_Click(object sender, RoutedEventArgs e)
		{
			if (HFRadio.IsChecked == true)
			{
				Process.Start(_updateConfig.AboutClassicLink);
			}

			if (X1Radio.IsChecked == true)
			{
				Process.Start(_updateConfig.AboutInterludeLink);
			}
		}
	}
}
