/*
 * A user control that shows one device in the about window; it only loads its XAML layout and
 * shows whatever data its creator sets as DataContext.
 */
namespace Syrovio.Dalieco.View
{
    using System.Windows.Controls;
    using Syrovio.Wpf.Controls.GenericAboutControl;

    /// <summary>
    /// Interaction logic for AboutDevice.xaml
    /// </summary>
    public partial class AboutDevice : UserControl, ITabView
    {
        public AboutDevice()
        {
            this.InitializeComponent();
        }
    }
}
