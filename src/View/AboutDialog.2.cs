using Syrovio.Wpf.Dialogs;
using System.Windows.Controls;



namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Binds the base ModalDialog to AboutWindow and adds nothing of its own.
    /// </summary>
    public class AboutDialog : ModalDialog<AboutWindow>
    {
        public AboutDialog()
        {
        }
    }
}
