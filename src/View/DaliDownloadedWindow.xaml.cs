using System.Windows;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for DownloadedWindow.xaml
    /// </summary>
    public partial class DownloadedWindow : Window
    {
        public DownloadedWindow()
        {
            // Loads the XAML: sized to content, centred on its owner, not resizable.
            InitializeComponent();
        }
    }
}
