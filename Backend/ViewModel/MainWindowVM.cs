using System;
using System.Windows;
using Syrovio.Tools.Mvvm;

namespace Syrovio.Dalieco.Backend.ViewModel
{
    /// <summary>
    /// View model of the main window.
    /// </summary>
    public class MainWindowVM : BaseViewModel
    {
        private bool expertModus;

        public MainWindowVM()
        {
            Exit = new RelayCommand(parameter => OnExit());
            Service = new RelayCommand(parameter => ExpertModus = !ExpertModus);
        }

        /// <summary>
        /// Runs an action on the UI thread; the main window hands its dispatcher in.
        /// </summary>
        public Action<Action> Dispatch { get; set; }

        /// <summary>
        /// True while the configuration has changes that are not saved.
        /// </summary>
        public bool Changed { get; set; }

        /// <summary>
        /// Run on every close of the main window.
        /// </summary>
        public RelayCommand Exit { get; }

        /// <summary>
        /// Switches the expert mode on and off.
        /// </summary>
        public RelayCommand Service { get; }

        public bool ExpertModus
        {
            get
            {
                return expertModus;
            }
            set
            {
                expertModus = value;
                OnPropertyChanged(nameof(ExpertModus));
            }
        }

        private void OnExit()
        {
            // While there are changes the program keeps running.
            if (!Changed)
            {
                Shutdown();
            }
        }

        // Kept apart from OnExit so that WPF is loaded only when the program really shuts down.
        private static void Shutdown()
        {
            Application.Current.Shutdown();
        }
    }
}
