/*
 * Guards application startup: a second instance shows a message and shuts down, and a first
 * command-line argument of exactly "expert" switches on the read-only static ExpertModus flag.
 */
using System.Diagnostics;
using System.Windows;

namespace Syrovio.Dalieco
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        private static bool _expertModus = false;
        public static bool ExpertModus
        {
            get
            {
                return _expertModus;
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // The count includes this process, so more than one means another process with the
            // same name is running; returning skips base.OnStartup.
            if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
            {
                MessageBox.Show(Dalieco.Properties.Resources.APP_IS_RUNNING);
                Current.Shutdown();
                return;
            }
            if ((e.Args.Length > 0) && e.Args[0] == "expert")
            {
                _expertModus = true;
            }
            base.OnStartup(e);
        }
    }
}
