using System;
using System.Globalization;

namespace Syrovio.Dalieco.Backend.Converter
{
    /// <summary>
    /// Converts a percentage to text.
    /// </summary>
    public class PercentConverter
    {
        /// <summary>
        /// Returns "OFF" for 0, otherwise the percentage (decimal) with one decimal.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            decimal percent = System.Convert.ToDecimal(value);
            if (percent == 0)
            {
                return "OFF";
            }
            return percent.ToString("F1", culture);
        }
    }
}
