using System.Collections.Generic;
using Syrovio.Wpf.Controls.GenericAboutControl.ViewModel;

namespace Syrovio.Dalieco.Backend.ViewModel
{
    /// <summary>
    /// View model of the about window.
    /// </summary>
    public class AboutDialogVM
    {
        /// <summary>
        /// One entry per known device; null while no device is known.
        /// </summary>
        public IEnumerable<AboutDeviceViewModel> DeviceVM { get; set; }

        public DiagnoseViewModel DiagnoseVM { get; set; } = new DiagnoseViewModel();
    }
}
