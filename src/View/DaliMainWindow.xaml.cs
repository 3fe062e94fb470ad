/*
 * Code-behind that connects the main window to its view model, taken from DataContext after
 * InitializeComponent. The constructor gives the view model a dispatch delegate and the
 * expert-mode flag and wires the menu items. On closing, the window reads the view model's
 * "Changed" value and runs "Exit", and Ctrl+Alt+Shift+S runs "Service".
 */
using Syrovio.Tools.Mvvm;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Syrovio.Dalieco.View
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    const Key ServiceKey = Key.S;
    const ModifierKeys ServiceKeyModifiers = ModifierKeys.Control | ModifierKeys.Alt | ModifierKeys.Shift;
    public MainWindow()
    {
      InitializeComponent();

      AddHandler(KeyDownEvent, new KeyEventHandler(HandleKeyDownEvent));

      (DataContext as Backend.ViewModel.MainWindowVM).Dispatch = Dispatch;
      (DataContext as Backend.ViewModel.MainWindowVM).ExpertModus = App.ExpertModus;

      // File > Exit closes the window, so OnClosing runs the Exit command.
      Exit.Click += (sender, e) => Close();
      About.Click += (sender, e) => new AboutDialog().ShowDialog(new Backend.ViewModel.AboutDialogVM());
    }



    protected override void OnClosing( CancelEventArgs e )
    {
      // Cancel is read from Changed before Exit runs, so while changes are unsaved the window
      // stays open.
      e.Cancel = (Boolean)(DataContext as BaseViewModel).GetValue( "Changed" );
      ((DataContext as BaseViewModel).GetValue( "Exit" ) as RelayCommand).Execute(null);
    }



    void HandleKeyDownEvent( object sender, KeyEventArgs e )
    {      
      // Equality means exactly these three modifiers; Ctrl+Shift+S alone does not match.
      if( e.Key == ServiceKey && Keyboard.Modifiers == ServiceKeyModifiers)
      {
        ((DataContext as BaseViewModel).GetValue( "Service" ) as RelayCommand).Execute(null);
      }
    }



    void Dispatch( Action action )
    {
      // Invoke blocks the caller until the action has run on the UI thread.
      Dispatcher.Invoke( action, DispatcherPriority.Normal, null );
    }
  }
}
