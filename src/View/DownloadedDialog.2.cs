using Syrovio.Wpf.Dialogs;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to DownloadedWindow and adds nothing of its own.
    /// </summary>
    public class DownloadedDialog : ModalDialog<DownloadedWindow>
    {
        public DownloadedDialog()
        {
        }
    }
}
