// Stand-in for the maker's Syrovio.Tools.Mvvm library: only the members this program calls.
using System.ComponentModel;

namespace Syrovio.Tools.Mvvm
{
    /// <summary>
    /// Base of the view models: change notification, and a property read by its name.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns the value of this view model's public property of the given name.
        /// </summary>
        public object GetValue(string name)
        {
            return GetType().GetProperty(name).GetValue(this);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
