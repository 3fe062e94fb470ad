using System;
using System.Globalization;
using System.Linq;
using Syrovio.Dali.Utils;

namespace Syrovio.Dalieco.Backend.Converter
{
    /// <summary>
    /// Converts between a percentage and a DALI arc power level.
    /// </summary>
    public class PercentToDaliConverter
    {
        /// <summary>
        /// Returns the DALI level (byte) for a percentage (decimal): 0 for 0 %, otherwise the level
        /// 1..254 whose value on the logarithmic dimming curve is nearest.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double percent = System.Convert.ToDouble(value);
            if (percent == 0)
            {
                return (byte)0;
            }
            return Enumerable.Range(1, 254).Select(level => (byte)level).OrderBy(level => Math.Abs((double)new DaliLevel(level) - percent)).First();
        }
    }
}
