using Syrovio.Wpf.Dialogs;
using System.Windows.Controls;




namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to DiscardChangesWindow and adds nothing of its own.
    /// </summary>
    public class DiscardChangesDialog : ModalDialog<DiscardChangesWindow>
    {
        public DiscardChangesDialog()
        {
        }
    }
}
