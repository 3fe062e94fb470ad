using System.Windows;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for UploadWindow.xaml
    /// </summary>
    public partial class UploadWindow : Window
    {
        public UploadWindow()
        {
            // Loads the XAML: sized to content, centred on its owner, not resizable.
            InitializeComponent();
        }
    }
}
