using Syrovio.Dali;
using System.Windows.Controls;

namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for ModeSelection.xaml
    /// </summary>
    public partial class ModeSelection : UserControl
    {
        public ModeSelection()
        {
            // Loads the XAML: six room-type buttons laid out in a three-by-two grid.
            InitializeComponent();
        }
    }
}
