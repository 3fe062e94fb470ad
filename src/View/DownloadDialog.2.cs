using Syrovio.Wpf.Dialogs;
using System.Windows.Controls;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to DownloadWindow and adds nothing of its own.
    /// </summary>
    public class DownloadDialog : ModalDialog<DownloadWindow>
    {
        public DownloadDialog()
        {
        }
    }
}
