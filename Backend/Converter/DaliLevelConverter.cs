using System;
using System.Globalization;
using Syrovio.Dali.Utils;

namespace Syrovio.Dalieco.Backend.Converter
{
    /// <summary>
    /// Converts a DALI level to its percentage as text.
    /// </summary>
    public class DaliLevelConverter
    {
        /// <summary>
        /// Returns "OFF" for level 0 or a level below the minimum in percent (parameter), otherwise
        /// the percentage with one decimal.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // In float, as the minimum was stored from a DaliLevel too.
            float percent = (float)(double)new DaliLevel(System.Convert.ToByte(value));
            if (percent == 0 || percent < System.Convert.ToSingle(parameter))
            {
                return "OFF";
            }
            return percent.ToString("F1", culture);
        }
    }
}
