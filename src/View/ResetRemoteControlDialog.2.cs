using Syrovio.Wpf.Dialogs;
using System.Windows.Controls;


namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to ResetRemoteControlWindow and adds nothing of its own.
    /// </summary>
    public class ResetRemoteControlDialog : ModalDialog<ResetRemoteControlWindow>
    {
        public ResetRemoteControlDialog()
        {
        }
    }
}
