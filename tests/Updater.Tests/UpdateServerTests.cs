/*
 * Exercises the update helpers against a real HTTP server: each test writes files into a fresh
 * temp folder, an HttpListener on a free loopback port serves that folder, and the helpers are
 * called over _url. Dispose closes the listener, which ends the serve loop, and deletes the
 * folder; xUnit creates a new instance for each test.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Updater.Models;
using Updater.UtillsClasses;
using Xunit;

namespace Updater.Tests
{
	/// <summary>
	/// The update server's files, served by an HttpListener on 127.0.0.1 from a temp folder.
	/// </summary>
	public sealed class UpdateServerTests : IDisposable
	{
		private readonly string _root = Directory.CreateTempSubdirectory().FullName;
		private readonly HttpListener _listener = new HttpListener();
		private readonly string _url = $"http://127.0.0.1:{FreePort()}/game";

		public UpdateServerTests()
		{
			_listener.Prefixes.Add(_url + "/");
			_listener.Start();
			// The loop runs unawaited on the thread pool for the life of the instance.
			Task.Run(Serve);
		}

		private async Task Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				// GetContextAsync throws once Dispose closes the listener, and that is the loop's
				// only exit.
				try { context = await _listener.GetContextAsync(); }
				catch (Exception) { return; }
				// AbsolutePath keeps the /game segment, so a request for _url/config.json reads
				// root/game/config.json.
				string file = Path.Combine(_root, context.Request.Url.AbsolutePath.TrimStart('/'));
				if (File.Exists(file))
				{
					byte[] bytes = File.ReadAllBytes(file);
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				}
				else
				{
					// A missing file answers 404; the last test relies on this for
					// GetUpdateInfo(_url), whose folder holds nothing.
					context.Response.StatusCode = 404;
				}
				context.Response.Close();
			}
		}

		private static int FreePort()
		{
			// Port 0 lets the OS pick an unused port, which is read back and released for
			// HttpListener to bind.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// Writes a file under the served root, creating its folders; the path must start with game
		/// to be reachable under _url.
		/// </summary>
		private void Serve(string path, string text)
		{
			string file = Path.Combine(_root, path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
		}

		private static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text)));

		public void Dispose()
		{
			_listener.Close();
			Directory.Delete(_root, true);
		}

		[Fact]
		public void ConfigAndItsNewsAreRead()
		{
			Serve("game/config.json", @"{""UpdaterTitle"": ""Updater"", ""UpdaterVersion"": 2, ""InterludePatchPath"": ""http://127.0.0.1/x1"",
				""NewsList"": [{""TitleRu"": ""Новости"", ""TitleEn"": ""News"", ""BodyLat"": ""Naujienos"", ""LinkEn"": ""https://site/news""}]}");

			var config = DownloadUtills.GetUpdateConfig(_url);

			Assert.Equal("Updater", config.UpdaterTitle);
			Assert.Equal(2, config.UpdaterVersion);
			Assert.Equal("http://127.0.0.1/x1", config.InterludePatchPath);
			var news = Assert.Single(config.NewsList);
			Assert.Equal(("Новости", "News", "Naujienos", "https://site/news"), (news.TitleRu, news.TitleEn, news.BodyLat, news.LinkEn));
		}

		[Fact]
		public void UpdateInfoGivesTheArchiveOnTheServerAndTheFileInTheClient()
		{
			// l2.ini sits in the root folder with an empty hash; l2.exe sits in system, hashed
			// from the text exe, three bytes to match Size.
			Serve("game/patch/updateinfo.json", @"{""Folder"": {""Name"": ""root"", ""Files"": [{""Name"": ""l2.ini"", ""Size"": 1, ""Hash"": """"}],
				""Folders"": [{""Name"": ""system"", ""Files"": [{""Name"": ""l2.exe"", ""Size"": 3, ""Hash"": """ + Md5("exe") + @"""}], ""Folders"": []}]}}");
			Serve("game/patch/root/system/l2.exe.zip", "zip of l2.exe");
			string client = Path.Combine(_root, "client");
			string url = _url + "/patch";

			var updateInfo = DownloadUtills.GetUpdateInfo(url);
			// The root folder's name is the starting path, so exe.Path combines to root/system,
			// matching the archive served below.
			var files = UpdateUtills.GetAllFileInfos(updateInfo.Folder, UpdateTypes.Full, updateInfo.Folder.Name);
			FolderUtills.CheckOrCreateFolders(updateInfo.Folder, client);

			Assert.Equal(new[] { "l2.ini", "l2.exe" }, files.ConvertAll(f => f.Name));
			FileModel exe = files[1];
			using (var wb = new WebClient())
			{
				Assert.Equal("zip of l2.exe", wb.DownloadString(Path.Combine(url, exe.Path, exe.Name + ".zip")));
			}
			Assert.True(Directory.Exists(Path.Combine(client, "system")));
			Assert.False(UpdateUtills.CheckFile(client, exe, UpdateTypes.Full));
			File.WriteAllText(Path.Combine(client, exe.SavePath, exe.Name), "exe");
			Assert.True(UpdateUtills.CheckFile(client, exe, UpdateTypes.Full));
			// SavePath drops the root folder name, so root-level files land directly in the client
			// folder.
			Assert.Equal(Path.Combine(client, "l2.ini"), Path.Combine(client, files[0].SavePath, files[0].Name));
		}

		[Fact]
		public void QuickCheckComparesTheSizeAndFullCheckTheHash()
		{
			var file = new FileModel { Name = "l2.exe", SavePath = "system", Size = 3, Hash = Md5("exe") };
			string path = Path.Combine(_root, "system", "l2.exe");
			Directory.CreateDirectory(Path.GetDirectoryName(path));

			// Two bytes against Size 3 fails even Quick; three bytes of other text passes Quick
			// but not Full.
			File.WriteAllText(path, "ex");
			Assert.False(UpdateUtills.CheckFile(_root, file, UpdateTypes.Quick));
			File.WriteAllText(path, "xyz");
			Assert.True(UpdateUtills.CheckFile(_root, file, UpdateTypes.Quick));
			Assert.False(UpdateUtills.CheckFile(_root, file, UpdateTypes.Full));
			Assert.True(File.Exists(path));
			// The extra true argument makes a failed check delete the local file.
			Assert.False(UpdateUtills.CheckFile(_root, file, UpdateTypes.Full, true));
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void AServerThatDoesNotAnswerOrBadJsonThrows()
		{
			Serve("game/config.json", "<html>not json</html>");

			// A fresh port with no listener fails to connect, expected as WebException like the
			// 404 below.
			Assert.Throws<WebException>(() => DownloadUtills.GetUpdateConfig($"http://127.0.0.1:{FreePort()}/game"));
			Assert.Throws<WebException>(() => DownloadUtills.GetUpdateInfo(_url));
			// HTML in place of JSON downloads fine but fails in deserialization.
			Assert.ThrowsAny<SerializationException>(() => DownloadUtills.GetUpdateConfig(_url));
		}
	}
}
