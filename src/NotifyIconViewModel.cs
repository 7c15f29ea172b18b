/*
 * Backs the tray icon by listening to the shared connection's status, received-beam and sent-beam
 * events. It updates the icon, tooltip, balloons and QR code image, and keeps an observable beam
 * history loaded from storage and written back to it. Received beams are typed into the focused
 * window through SendKeys and may also be copied to the clipboard. UI changes are queued on the
 * application dispatcher. Commands bound to the tray menu open the About window, show or close the
 * main window, and shut down the application.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows.Media;
using System.Reflection;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Web;
using System.Windows.Threading;
using System.Windows.Markup;
using Newtonsoft.Json;
using System.IO.IsolatedStorage;
using System.Windows.Resources;
using System.Text.RegularExpressions;

namespace BarcodeBeamer
{
    public class NotifyIconViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// In this class it is raised only for ConnectionCodeImageSource.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public string SessionId { get; set; }
        /// <summary>
        /// Counts beams received since the last close reported by a non-lobby state. The count is
        /// shown in the disconnect balloon and then reset.
        /// </summary>
        private uint _sessionBeamCount = 0;

        /// <summary>
        /// Backed by the current user's Run registry key rather than the saved setting of the same
        /// name. The getter reports whether a value named for the app exists, and the setter writes
        /// the entry assembly's path or deletes that value.
        /// </summary>
        public bool StartWithWindows 
        {
            get
            {
                using (RegistryKey rkApp = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
                {
                    if (rkApp.GetValue("BarcodeBeamer") != null)
                        return true;
                    else
                        return false;
                }
            }

            set
            {
                using (RegistryKey rkApp = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true))
                {
                    if (value == true)
                    {
                        rkApp.SetValue("BarcodeBeamer", Assembly.GetEntryAssembly().Location);
                    }
                    else
                    {
                        rkApp.DeleteValue("BarcodeBeamer");
                    }
                }
            }
        }

       

        /// <summary>
        /// Shows an info balloon on the tray icon only when the ShowHints setting is on, and relies
        /// on App.NotifyIcon already being set.
        /// </summary>
        private void showStandardBalloon(string balloonTitle, string balloonText)
        {
            if (Properties.Settings.Default.ShowHints == true)
            {
                App app = (App)Application.Current; 
                app.NotifyIcon.ShowBalloonTip(balloonTitle, balloonText, BalloonIcon.Info);
            }
        }
        
        public ObservableCollection<BbMessage> BeamList { get; set; }

        public ImageSource ConnectionCodeImageSource { get; set; }

        /// <summary>
        /// Subscribes to the singleton connection's events, then loads and restyles the stored
        /// history before exposing it as BeamList. Entries with an unknown MsgType are dropped
        /// during restyling.
        /// </summary>
        public NotifyIconViewModel()
        {
            BbConnection bbC = BbConnection.Singleton;
            bbC.BbConnectionStatusChangedEvent += bbConnectionStatusChanged;
            bbC.BbBeamReceivedEvent += bbMessageReceived;
            bbC.BbBeamSentEvent += bbMessageSent;

            ObservableCollection<BbMessage> beamList = new ObservableCollection<BbMessage>();
            BbStorage.ReadList(ref beamList);
            applyStylesToBeamList(ref beamList);
            BeamList = beamList;
        }
        
        ~NotifyIconViewModel()
        {
            // When the finalizer runs, the current history is handed to WriteList, which also
            // trims BeamList to the storage cap.
            BbStorage.WriteList(BeamList);
        }

        /// <summary>
        /// Called by App after the tray icon is assigned, to show the startup hint.
        /// </summary>
        public void Loaded()
        {
            showStandardBalloon("BarcodeBeamer Started", "Click this icon to show connection code.");
        }

        /// <summary>
        /// Records a locally sent beam with the local styles and a date-time footer. The add and
        /// scroll are queued on the dispatcher, and this path assumes the main window is a
        /// MainWindow.
        /// </summary>
        private void bbMessageSent(Object sender, BbBeamSentEventArgs e)
        {
            BbMessage msg = new BbMessage();
            msg.MsgType = "local";
            msg.Message = e.Beam.Message;
            msg.Header = "Sent Beam";
            msg.Footer = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            msg.BeamTextBlockHeaderStyle = Application.Current.Resources["textBlockHeaderStyle"] as Style;
            msg.BeamTextBlockMessageStyle = Application.Current.Resources["textBlockLocalStyle"] as Style;
            msg.BeamGridStyle = Application.Current.Resources["gridLocalStyle"] as Style;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    BeamList.Add(msg);
                    MainWindow mainWin = Application.Current.MainWindow as MainWindow;
                    mainWin.listViewBeams.ScrollIntoView(msg);
                }));
        }

        private void bbMessageReceived(Object sender, BbBeamReceivedEventArgs e)
        {

            // Strip message prefix.
            string noPrefix = e.Beam.Message.Remove(0, e.Beam.Message.IndexOf("]") + 1).Trim();

            // Escape characters that SendKeys would treat as key commands.
            string keys = Regex.Replace(noPrefix, @"[+^%~(){}\[\]]", "{$0}");
            // Escaping wraps each special character in braces, so "a+(b)" is sent as
            // "a{+}{(}b{)}". Enter and then Tab are appended when their settings are on. SendWait
            // types into the focused window before the history is updated.
            System.Windows.Forms.SendKeys.SendWait(keys + (Properties.Settings.Default.AppendEnter ? "\r" : "") 
                + (Properties.Settings.Default.AppendTab ? "\t":""));

            // The stored message keeps its original prefix, while the clipboard gets the stripped
            // text without the SendKeys escapes.
            BbMessage msg = new BbMessage();
            msg.MsgType = "beam";
            msg.Message = e.Beam.Message;
            msg.Header = "Received Beam";
            msg.Footer = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();

            msg.BeamTextBlockHeaderStyle = Application.Current.Resources["textBlockHeaderStyle"] as Style;
            msg.BeamTextBlockMessageStyle = Application.Current.Resources["textBlockRemoteStyle"] as Style;
            msg.BeamGridStyle = Application.Current.Resources["gridRemoteStyle"] as Style;


            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Properties.Settings.Default.CopyToClipboard == true)
                {
                    Clipboard.SetText(noPrefix);
                }

                BeamList.Add(msg);

                // Unlike bbMessageSent, this tolerates no main window being open, or the About window
                // standing in as the application's main window.
                if (Application.Current.MainWindow is MainWindow mainWin)
                {
                    mainWin.listViewBeams.ScrollIntoView(msg);
                }
            }));

            // Incremented on the calling thread, independent of when the queued UI work runs.
            _sessionBeamCount++;
        }

        private void fetchImage(string sessionId)
        {
            if (sessionId != null)
            {
                if (ConnectionCodeImageSource == null || SessionId != sessionId)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.SessionId = sessionId;

                        BitmapImage ImageBitmap = new System.Windows.Media.Imaging.BitmapImage();
                        ImageBitmap.BeginInit();
                        ImageBitmap.CacheOption = BitmapCacheOption.None;
                        ImageBitmap.CreateOptions = BitmapCreateOptions.None;
                        ImageBitmap.UriSource = new System.Uri("http://chart.googleapis.com/chart?cht=qr&chs=300x300&chl=bb://" + sessionId + "&chld=M|1");
                        ImageBitmap.EndInit();

                        ConnectionCodeImageSource = ImageBitmap;

                        // The property has a plain auto setter, so the change is announced here
                        // for bindings. Copying the handler to a local keeps the null check and
                        // the call on the same delegate.
                        PropertyChangedEventHandler handler = PropertyChanged;
                        if (handler != null)
                            handler(this, new PropertyChangedEventArgs("ConnectionCodeImageSource"));
                    }));
                }
            }
        }

        /// <summary>
        /// Loads an icon from the assembly's embedded resources through a pack URI built from the
        /// assembly name and iconPath. The icon is set on the tray icon on the UI thread.
        /// </summary>
        private void setIcon(string iconPath)
        {
            // Change notification icon.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                App app = (App)Application.Current;
                BitmapImage img = new BitmapImage(new Uri("pack://application:,,,/"
                    + Assembly.GetExecutingAssembly().GetName().Name
                    + ";component/" + iconPath));
                app.NotifyIcon.IconSource = img;
            }));
        }

        private void setTooltipText(string text)
        {
            // Change notification icon tooltip.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                App app = (App)Application.Current;
                app.NotifyIcon.ToolTipText = text;
            }));
        }

        /// <summary>
        /// Maps connection status strings to icon, tooltip and balloon. "lobby" also fetches the QR
        /// image for the new session, "session" turns the icon green, and "error" and "closed" turn
        /// it red.
        /// </summary>
        private void bbConnectionStatusChanged(Object sender, BbConnectionStatusChangeEventArgs e)
        {
            switch (e.StatusString)
            {
                case "lobby":
                    fetchImage(e.SessionId);
                    setIcon("/Assets/Icons/bb_icons_red.ico");
                    setTooltipText("Click for connection code, right-click for menu.");
                    break;
                case "error":
                    setIcon("/Assets/Icons/bb_icons_red.ico");
                    setTooltipText("Click for connection code, right-click for menu.");
                    showStandardBalloon("BarcodeBeamer Error", "Check your connection!");
                    break;
                case "closed":
                    setIcon("/Assets/Icons/bb_icons_red.ico");

                    // Write out session data to balloon.
                    if (sender.GetType() != typeof(BbConnectionLobbyOpen))
                    {
                        showStandardBalloon("BarcodeBeamer Disconnected", _sessionBeamCount.ToString() + " codes beamed up!");
                        _sessionBeamCount = 0;
                    }


                    setTooltipText("Click for connection code, right-click for menu.");
                    break;
                case "session":
                    setIcon("/Assets/Icons/bb_icons_green.ico");
                    this.showStandardBalloon("BarcodeBeamer Connected", "Scanned codes are written to cursor location.");
                    setTooltipText("Connected, right-click for menu.");
                    break;
            }
        }

        /// <summary>
        /// Reattaches styles from application resources according to MsgType, "local" or "beam".
        /// Other entries are collected and removed after the loop, since removing from the
        /// collection while enumerating it would throw.
        /// </summary>
        private static void applyStylesToBeamList(ref ObservableCollection<BbMessage> beamList)
        {
            List<BbMessage> remove = new List<BbMessage>();

            foreach (BbMessage beam in beamList)
            {
                if (beam.MsgType == "local")
                {
                    beam.BeamTextBlockHeaderStyle = Application.Current.Resources["textBlockHeaderStyle"] as Style;
                    beam.BeamTextBlockMessageStyle = Application.Current.Resources["textBlockLocalStyle"] as Style;
                    beam.BeamGridStyle = Application.Current.Resources["gridLocalStyle"] as Style;
                }
                else if (beam.MsgType == "beam")
                {
                    beam.BeamTextBlockHeaderStyle = Application.Current.Resources["textBlockHeaderStyle"] as Style;
                    beam.BeamTextBlockMessageStyle = Application.Current.Resources["textBlockRemoteStyle"] as Style;
                    beam.BeamGridStyle = Application.Current.Resources["gridRemoteStyle"] as Style;
                }
                else
                {
                    remove.Add(beam);
                }
            }

            foreach (BbMessage beam in remove)
            {
                beamList.Remove(beam);
            }
        }

        /// <summary>
        /// Each getter builds a new DelegateCommand. The command is enabled unless the main window
        /// is an AboutWindow, and ShowDialog blocks until the About window closes.
        /// </summary>
        public ICommand OpenAboutWindowCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    CanExecuteFunc = () => Application.Current.MainWindow == null || Application.Current.MainWindow.GetType() != typeof(AboutWindow),
                    CommandAction = () =>
                    {
                        AboutWindow AboutWin = new AboutWindow();
                        AboutWin.ShowDialog();
                        AboutWin.Focus();
                    }
                };
            }
        }

        /// <summary>
        /// Enabled only when no main window exists. The new MainWindow becomes the application's
        /// main window before it is shown.
        /// </summary>
        public ICommand ShowWindowCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    CanExecuteFunc = () => Application.Current.MainWindow == null,
                    CommandAction = () =>
                    {
                        Application.Current.MainWindow = new MainWindow();
                        Application.Current.MainWindow.Show();
                    }
                };
            }
        }

        /// <summary>
        /// Enabled while a main window is set, and closes that window.
        /// </summary>
        public ICommand HideWindowCommand
        {
            get
            {
                return new DelegateCommand()
                {
                    CommandAction = () =>
                        Application.Current.MainWindow.Close(),
                    CanExecuteFunc = () =>
                        Application.Current.MainWindow != null
                };
            }
        }

        /// <summary>
        /// Shutdown ends the application, which runs App.OnExit to dispose the tray icon and save
        /// settings.
        /// </summary>
        public ICommand ExitApplicationCommand
        {
            get
            {
                return new DelegateCommand { CommandAction = () => Application.Current.Shutdown() };
            }
        }
    }

    /// <summary>
    /// ICommand backed by delegates, where a null CanExecuteFunc means the command can always
    /// execute. CanExecuteChanged forwards to CommandManager.RequerySuggested, so WPF re-queries
    /// CanExecute on its own triggers.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }
        public Func<bool> CanExecuteFunc { get; set; }

        public void Execute(object parameter)
        {
            CommandAction();
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
