using System.Windows;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        public MessageBoxWindow()
        {
            // Loads the XAML. The OK button is the default, so Enter presses it.
            InitializeComponent();
        }
    }
}
