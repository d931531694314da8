// Stand-in for the Hardcodet.Wpf.TaskbarNotification library (Hardcodet.NotifyIcon.Wpf is not served):
// H.NotifyIcon.Wpf's TaskbarIcon does the tray work; this adds only the balloon call that MainWindow makes.
using H.NotifyIcon.Core;

namespace Hardcodet.Wpf.TaskbarNotification
{
	public enum BalloonIcon
	{
		Info = NotificationIcon.Info
	}

	public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
	{
		public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
		{
			ShowNotification(title, message, (NotificationIcon)symbol);
		}
	}
}
