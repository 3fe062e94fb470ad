using System.Windows;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for DiscardChangesWindow.xaml
    /// </summary>
    public partial class DiscardChangesWindow : Window
    {
        public DiscardChangesWindow()
        {
            // Loads the XAML: sized to content, centred on its owner, not resizable.
            InitializeComponent();
        }
    }
}
