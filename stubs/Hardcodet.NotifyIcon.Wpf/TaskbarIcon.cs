// Stand-in for the Hardcodet.NotifyIcon.Wpf package, which no registry here serves: it keeps
// that package's namespace and the members this program calls, and hands on to H.NotifyIcon.Wpf,
// which does the same work under another namespace.
using H.NotifyIcon.Core;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// The balloon symbols that the program uses, shown as H.NotifyIcon's notification icons.
    /// </summary>
    public enum BalloonIcon
    {
        Info = NotificationIcon.Info
    }

    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
        /// <summary>
        /// Creates the tray icon once the control is built, as it is kept in the app resources and
        /// never loaded into a window; false keeps efficiency mode off.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            ForceCreate(false);
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon symbol)
        {
            ShowNotification(title, message, (NotificationIcon)symbol);
        }
    }
}
