// Stand-in for the maker's Syrovio.Tools.Mvvm library: only the members this program calls.
using System;
using System.Windows.Input;

namespace Syrovio.Tools.Mvvm
{
    /// <summary>
    /// A command that runs the action it was made with.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
