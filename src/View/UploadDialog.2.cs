using Syrovio.Wpf.Dialogs;
using System.Windows.Controls;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to UploadWindow and adds nothing of its own.
    /// </summary>
    public class UploadDialog : ModalDialog<UploadWindow>
    {
        public UploadDialog()
        {
        }
    }
}
