using Syrovio.Wpf.Dialogs;
using System.Windows.Controls;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to MessageBoxWindow and adds nothing of its own.
    /// </summary>
    public class MessageBoxDialog : ModalDialog<MessageBoxWindow>
    {
        public MessageBoxDialog()
        {
        }
    }
}
