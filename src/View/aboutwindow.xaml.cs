/*
 * Builds the tabs of the about dialog when the window loads. The window's DataContext, when it is
 * an AboutDialogVM, supplies the device list and the diagnose model. Each tab is a new view paired
 * with its view model and passed to the GenericTabControlViewModel taken from the tab control's
 * DataContext. Tabs are added in this order: software, each device, diagnose, EULA, then release
 * notes. Only the release notes step is wrapped so that its failure is logged and the tabs added
 * before it stay in place.
 */
namespace Syrovio.Dalieco.View
{
    using System;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Syrovio.Dali;
    using Syrovio.Dalieco.Backend.ViewModel;
    using Syrovio.Dalieco.Properties;
    using Syrovio.Tools.Logging;
    using Syrovio.Wpf.Controls.GenericAboutControl;
    using Syrovio.Wpf.Controls.GenericAboutControl.View;
    using Syrovio.Wpf.Controls.GenericAboutControl.ViewModel;

    public partial class AboutWindow : Window
    {
        /// <summary>
        /// GetHbitmap returns a GDI handle that .NET does not free, so it is released through this
        /// native call; skipping it would leak one GDI object each time the window loads.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public AboutWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Method is called when the about window is loaded.
        /// </summary>
        private void OnAboutWindowLoaded(object sender, RoutedEventArgs e)
        {
            //icon
            System.Drawing.Bitmap bitmap = Syrovio.Dalieco.Properties.Resources.Logo_DALIeco_48x48;
            // Window.Icon takes an ImageSource, so the embedded GDI bitmap is converted to a WPF
            // bitmap source first. The source holds its own copy, so the GDI handle and the
            // bitmap are released right after.
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource iconSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap,IntPtr.Zero,Int32Rect.Empty,BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            bitmap.Dispose();
            this.Icon = iconSource;

            //TabView for SoftwareInformation
            GenericTabControlViewModel tabControlViewModel = this.aboutTabControl.DataContext as GenericTabControlViewModel;
            AboutSoftware aboutSoftwareView = new AboutSoftware();
            AboutSoftwareViewModel aboutSoftwareViewModel = new AboutSoftwareViewModel()
            {
                 SoftwareName = Syrovio.Dalieco.Properties.Resources.IDS_ApplicationTitle,
                 SoftwareIcon = "/DALIeco;component/Images/Logo_DALIeco_48x48.png",
                 SoftwareVersion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString()
            };
            aboutSoftwareView.DataContext = aboutSoftwareViewModel;
            tabControlViewModel.AddTabItem(Syrovio.Dalieco.Properties.Resources.IDS_TabHeaderAbout, aboutSoftwareView, aboutSoftwareViewModel);
            
             //TabView for Device
			if (this.DataContext is AboutDialogVM && (this.DataContext as AboutDialogVM).DeviceVM != null)
			{
				// Each device model gets its own tab, and every one of these tabs uses the same
				// header text.
				foreach (AboutDeviceViewModel vmDevice in (this.DataContext as AboutDialogVM).DeviceVM)
				{
					AboutDevice aboutDevice = new AboutDevice();
					aboutDevice.DataContext = vmDevice;
					tabControlViewModel.AddTabItem(Syrovio.Dalieco.Properties.Resources.IDS_TabHeaderDevice, aboutDevice, vmDevice);
				}
			}


            //TabView for Diagnose
            Diagnose diagnoseView = new Diagnose();
            DiagnoseViewModel diagnoseViewModel;
            // Any non-null DataContext is treated as an AboutDialogVM so that its existing
            // DiagnoseVM is reused; a fresh model is used only when no DataContext is set.
            if (this.DataContext != null)
            {
                diagnoseViewModel = (this.DataContext as AboutDialogVM).DiagnoseVM;
            }
            else
            {
               diagnoseViewModel = new DiagnoseViewModel();
            }
            diagnoseView.DataContext = diagnoseViewModel;
            tabControlViewModel.AddTabItem(Syrovio.Dalieco.Properties.Resources.IDS_TabHeaderDiagnose, diagnoseView, diagnoseViewModel);

            //TabView for Eula
            Eula eulaView = new Eula();
            // The EULA tab gets a fresh model every time, independent of the window's DataContext.
            EulaViewModel eulaViewModel = new EulaViewModel();
            eulaView.DataContext = eulaViewModel;
            tabControlViewModel.AddTabItem(Syrovio.Dalieco.Properties.Resources.IDS_TabHeaderEula, eulaView, eulaViewModel);

            //TabView for ReleaseNotes
            try
            {
                // Creating the release notes view and model can throw, so these lines are kept
                // inside the try block.
                ReleaseNotes releaseNotesView = new ReleaseNotes();
                ReleaseNotesViewModel releaseNotesViewModel = new ReleaseNotesViewModel();
                releaseNotesView.DataContext = releaseNotesViewModel;
                tabControlViewModel.AddTabItem(Syrovio.Dalieco.Properties.Resources.IDS_TabHeaderReleaseNotes, releaseNotesView, releaseNotesViewModel);
            }
            catch (Exception ex)
            {
                // The error is only logged, so the window opens without the release notes tab
                // instead of failing to load.
                LogBook.Add(LogType.Error, ex);
            }
        }
    }
}
