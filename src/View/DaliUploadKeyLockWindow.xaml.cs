using System.Windows;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for UploadKeyLocksWindow.xaml
    /// </summary>
    public partial class UploadKeyLockWindow : Window
    {
        public UploadKeyLockWindow()
        {
            // Loads the XAML: two stacked checkboxes, sized to content, centred on the owner.
            InitializeComponent();
        }
    }
}
