/*
 * Popup control that opens the shared connection when it is shown while the connection is closed.
 * It hides itself when the connection reports an error, a close or a started session. It
 * subscribes to the singleton's status event in its constructor and checks the connection state on
 * load and on visibility changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using WebSocket4Net;

namespace BarcodeBeamer
{
    /// <summary>
    /// Interaction logic for CodePopup.xaml
    /// </summary>
    public partial class CodePopup : UserControl
    {
        public CodePopup()
        {
            InitializeComponent();
            BbConnection bbC = BbConnection.Singleton;
            bbC.BbConnectionStatusChangedEvent += bbConnectionStatusChanged;
            this.Loaded += CodePopup_Loaded;
            this.Unloaded += CodePopup_Unloaded;
        }

        void CodePopup_Loaded(object sender, RoutedEventArgs e)
        {
            BbConnection bbC = BbConnection.Singleton;


            // The state is matched by its string form against full type names. Any state other
            // than these two leaves Visibility unchanged.
            switch (bbC.State.ToString())
            {
                case "BarcodeBeamer.BbConnectionClosed":
                    try
                    {
                        // If Open throws, the exception is swallowed and the popup is not made
                        // visible.
                        bbC.Open();
                        Visibility = System.Windows.Visibility.Visible;
                    }
                    catch (Exception)
                    {
                    }
                    break;
                case "BarcodeBeamer.BbConnectionLobbyOpen":
                    Visibility = System.Windows.Visibility.Visible;
                    break;
            }

        }

        void CodePopup_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// Open is triggered only by a visible popup with a closed connection, so hiding the popup
        /// never touches the connection.
        /// </summary>
        private void popup_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BbConnection bbC = BbConnection.Singleton;
            if (this.Visibility == System.Windows.Visibility.Visible)
                if (bbC.State.ToString() == "BarcodeBeamer.BbConnectionClosed")
                    bbC.Open();
        }

        /// <summary>
        /// Status events update Visibility through the application dispatcher, so the change runs
        /// on the UI thread whichever thread raises the event. A "lobby" status leaves the popup as
        /// it is.
        /// </summary>
        private void bbConnectionStatusChanged(object sender, BbConnectionStatusChangeEventArgs e)
        {
            switch (e.StatusString)
            {
                case "lobby":
                break;
               
                case "error":
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Visibility = System.Windows.Visibility.Hidden;
                    }));
                break;

                case "closed":
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Visibility = System.Windows.Visibility.Hidden;
                    }));
                break;
            
                case "session":
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Visibility = System.Windows.Visibility.Hidden;
                    }));
                break;
            }
        }
    }
}
