using System.Windows;

namespace Updater.Views
{
	/// <summary>
	/// Окно уведомления: заголовок, текст и OK (IsCancel закрывает диалог)
	/// </summary>
	public partial class NotificationWindow : Window
	{
		public NotificationWindow(string title, string text)
		{
			InitializeComponent();
			Title = title;
			Message.Text = text;
		}
	}
}
