// Stand-in for the maker's Syrovio.Wpf.Controls library: only the members this program calls.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Data;
using Syrovio.Wpf.Controls.GenericAboutControl.ViewModel;

namespace Syrovio.Wpf.Controls.GenericAboutControl
{
    /// <summary>
    /// Marks a view that can be shown as a tab of the GenericTabControl.
    /// </summary>
    public interface ITabView
    {
    }

    /// <summary>
    /// A tab control whose own data context is a GenericTabControlViewModel; it shows that view
    /// model's tabs.
    /// </summary>
    public class GenericTabControl : TabControl
    {
        public GenericTabControl()
        {
            DataContext = new GenericTabControlViewModel();
            SetBinding(ItemsSourceProperty, new Binding("Tabs"));
        }
    }
}

namespace Syrovio.Wpf.Controls.GenericAboutControl.ViewModel
{
    public class GenericTabControlViewModel
    {
        public ObservableCollection<TabItem> Tabs { get; } = new ObservableCollection<TabItem>();

        /// <summary>
        /// Adds a tab with the given header that shows the view, bound to the view model.
        /// </summary>
        public void AddTabItem(string header, ITabView view, object viewModel)
        {
            Tabs.Add(new TabItem { Header = header, Content = view, DataContext = viewModel });
        }
    }

    public class AboutSoftwareViewModel
    {
        public string SoftwareName { get; set; }

        public string SoftwareIcon { get; set; }

        public string SoftwareVersion { get; set; }
    }

    public class AboutDeviceViewModel
    {
    }

    public class DiagnoseViewModel
    {
    }

    public class EulaViewModel
    {
    }

    public class ReleaseNotesViewModel
    {
    }
}

namespace Syrovio.Wpf.Controls.GenericAboutControl.View
{
    /// <summary>
    /// Shows the software name, its icon and its version from the data context.
    /// </summary>
    public class AboutSoftware : UserControl, ITabView
    {
        public AboutSoftware()
        {
            StackPanel panel = new StackPanel();
            TextBlock name = new TextBlock();
            name.SetBinding(TextBlock.TextProperty, new Binding("SoftwareName"));
            Image icon = new Image { Stretch = System.Windows.Media.Stretch.None };
            icon.SetBinding(Image.SourceProperty, new Binding("SoftwareIcon"));
            TextBlock version = new TextBlock();
            version.SetBinding(TextBlock.TextProperty, new Binding("SoftwareVersion"));
            panel.Children.Add(name);
            panel.Children.Add(icon);
            panel.Children.Add(version);
            Content = panel;
        }
    }

    public class Diagnose : UserControl, ITabView
    {
    }

    public class Eula : UserControl, ITabView
    {
    }

    public class ReleaseNotes : UserControl, ITabView
    {
    }
}
