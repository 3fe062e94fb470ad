// Stand-in for the maker's Syrovio.Dali.Utils library: only the members this program calls.
using System;

namespace Syrovio.Dali.Utils
{
    /// <summary>
    /// A DALI arc power level (0..254) on the logarithmic dimming curve.
    /// </summary>
    public struct DaliLevel
    {
        private readonly byte level;

        public DaliLevel(byte level)
        {
            this.level = level;
        }

        /// <summary>
        /// The level in percent: 0 for level 0, else 10^((n-1)/(253/3) - 1), so 1 is 0.1 % and
        /// 254 is 100 %.
        /// </summary>
        public static explicit operator double(DaliLevel value)
        {
            if (value.level == 0)
            {
                return 0;
            }
            return Math.Pow(10, (value.level - 1) / (253.0 / 3.0) - 1);
        }
    }
}
