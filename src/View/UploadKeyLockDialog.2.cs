using Syrovio.Wpf.Dialogs;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to UploadKeyLockWindow and adds nothing of its own.
    /// </summary>
    public class UploadKeyLockDialog : ModalDialog<UploadKeyLockWindow>
    {
        public UploadKeyLockDialog () {}
    }
}
