using System.Windows;

namespace BarcodeBeamer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml: the beam history, and a box to beam text to the phone.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void sendButton_Click(object sender, RoutedEventArgs e)
        {
            BbConnection.Singleton.Send(txtBoxBeam.Text);
            txtBoxBeam.Clear();
        }
    }
}
