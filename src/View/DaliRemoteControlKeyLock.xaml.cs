/*
 * Code-behind for the remote control key lock user control; its constructor only loads the
 * XAML-defined content.
 */
using Syrovio.Dali;
using System.Windows.Controls;

namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Interaction logic for RemoteControlKeyLock.xaml
    /// </summary>
    public partial class RemoteControlKeyLock : UserControl
    {
        public RemoteControlKeyLock()
        {
            InitializeComponent();
        }
    }
}
