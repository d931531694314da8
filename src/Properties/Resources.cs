/*
 * Returns the bytes of the TaskbarNotification DLL embedded in the assembly, read again on every
 * property access.
 */
using System.IO;

namespace Updater.Properties
{
	/// <summary>
	/// Ресурсы, встроенные в Updater.exe при сборке
	/// </summary>
	internal static class Resources
	{
		internal static byte[] Hardcodet_Wpf_TaskbarNotification
		{
			get
			{
				// An unknown resource name gives a null stream, so CopyTo then throws.
				using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Hardcodet.Wpf.TaskbarNotification.dll"))
				using (var memory = new MemoryStream())
				{
					stream.CopyTo(memory);
					return memory.ToArray();
				}
			}
		}
	}
}
