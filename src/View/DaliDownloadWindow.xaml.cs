using System.Windows;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for DownloadWindow.xaml
    /// </summary>
    public partial class DownloadWindow : Window
    {
        public DownloadWindow()
        {
            // Loads the XAML: sized to content, centred on its owner, not resizable.
            InitializeComponent();
        }
    }
}
