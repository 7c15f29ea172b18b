/*
 * Starts the tray icon defined as an application resource and lets its view model announce
 * startup. On exit it removes the icon and saves user settings.
 */
using System.Windows;
using Hardcodet.Wpf.TaskbarNotification;


namespace BarcodeBeamer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public TaskbarIcon NotifyIcon { get; set; }
        public ConnectionCodeImage QrImage { get; set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // NotifyIcon must be assigned before Loaded runs, because the startup balloon is shown
            // through App.NotifyIcon.
            this.NotifyIcon = (TaskbarIcon)FindResource("NotifyIcon");
            (this.NotifyIcon.DataContext as NotifyIconViewModel).Loaded();
        }

        protected override void OnLoadCompleted(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnLoadCompleted(e);
        }
 
        protected override void OnExit(ExitEventArgs e)
        {
            // Disposing the taskbar icon removes it from the notification area before settings are
            // saved.
            NotifyIcon.Dispose();

            BarcodeBeamer.Properties.Settings.Default.Save();

            base.OnExit(e);
        }
    }
}
