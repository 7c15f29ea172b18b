/*
 * Shows the running assembly's version, closes on the close button, and hands hyperlink targets to
 * the operating system shell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Diagnostics;
using System.Reflection;

namespace BarcodeBeamer
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            // The version is read from the executing assembly's metadata and shown as its dotted
            // number string.
            txtBlockVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Passing the URI string to Process.Start lets the shell open it with its default
            // handler.
            Process.Start(e.Uri.ToString());
        }
    }
}
