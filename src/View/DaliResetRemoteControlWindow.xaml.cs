using System.Windows;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for ResetRemoteControlWindow.xaml
    /// </summary>
    public partial class ResetRemoteControlWindow : Window
    {
        public ResetRemoteControlWindow()
        {
            // Loads the XAML: sized to content, centred on its owner, not resizable.
            InitializeComponent();
        }
    }
}
