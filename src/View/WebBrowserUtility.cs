using System;
using System.Windows;
using System.Windows.Controls;

namespace Syrovio.Dalieco.View
{
    /// <summary>
    /// Utility class for additional support of the webbrowser such as: 
    /// bindable source. 
    /// </summary>
    class WebBrowserUtility
    {
        /// <summary>
        /// Bindable source of the webbrowser
        /// </summary>
        public static readonly DependencyProperty BindableSourceProperty = DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, OnBindableSourceChanged));

        /// <summary>
        /// Gets the bindable source
        /// </summary>
        /// <param name="obj">Dependency object</param>
        /// <returns>Filename</returns>
        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        /// <summary>
        /// Sets the bindable source
        /// </summary>
        /// <param name="obj">Dependency object</param>
        /// <param name="value">Filename</param>
        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        private static void OnBindableSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // On any object other than a WebBrowser the value is still stored, but nothing
            // navigates.
            WebBrowser browser = o as WebBrowser;
            if (browser == null)
            {
                return;
            }

            string uri = (string)e.NewValue;
            try
            {
                // new Uri(string) accepts only an absolute address, so the bound value must be a
                // full address rather than a relative path. Setting Source starts navigation at
                // once, on every change of the bound value.
                browser.Source = new Uri(uri);
            }
            catch (ObjectDisposedException)
            {
                // expected to happen on shutdown. deal with it.
            }
        }
    }
}
