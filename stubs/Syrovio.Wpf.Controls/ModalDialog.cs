// Stand-in for the maker's Syrovio.Wpf.Dialogs library: only the members this program calls.
using System.Windows;

namespace Syrovio.Wpf.Dialogs
{
    /// <summary>
    /// Opens a window of type TWindow modally over the application's main window.
    /// </summary>
    public class ModalDialog<TWindow> where TWindow : Window, new()
    {
        public bool? ShowDialog(object dataContext)
        {
            TWindow window = new TWindow();
            window.DataContext = dataContext;
            window.Owner = Application.Current.MainWindow;
            return window.ShowDialog();
        }
    }
}
