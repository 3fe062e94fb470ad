/*
 * Checks the converters along the path a chart label takes, percent to DALI level to text, and
 * checks the main window view model. Label feeds the output of PercentToDaliConverter.ConvertBack
 * into DaliLevelConverter.Convert, passing the channel minimum as the converter parameter and a
 * culture that decides the decimal separator. The view model is driven through
 * BaseViewModel.GetValue by property name, and its change notifications are collected in the order
 * they are raised.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Syrovio.Dalieco.Backend.Converter;
using Syrovio.Dalieco.Backend.ViewModel;
using Syrovio.Dali.Utils;
using Syrovio.Tools.Mvvm;
using Xunit;

namespace Dalieco.Tests
{
    public class BackendTests
    {
        /// <summary>
        /// The label path of the diagram: percent -> DALI level -> text against the channel minimum.
        /// </summary>
        static string Label(decimal percent, float minimum, string culture = "en-US")
        {
            // The level comes back boxed as a byte, which DaliLevelConverter reads again through
            // Convert.ToByte before turning it back into a percentage.
            object level = new PercentToDaliConverter().ConvertBack(percent, typeof(decimal), null, CultureInfo.InvariantCulture);
            return new DaliLevelConverter().Convert(level, typeof(string), minimum, new CultureInfo(culture)) as string;
        }

        [Fact]
        public void DaliLevelsFollowTheLogarithmicCurve()
        {
            var toDali = new PercentToDaliConverter();
            // 100 % is level 254 because (254 - 1) / (253 / 3) - 1 is exactly 2, giving 10^2. 0.1
            // % is level 1 with exponent -1. 0 % skips the nearest-level search and returns 0.
            Assert.Equal((byte)254, toDali.ConvertBack(100m, typeof(decimal), null, CultureInfo.InvariantCulture));
            Assert.Equal((byte)1, toDali.ConvertBack(0.1m, typeof(decimal), null, CultureInfo.InvariantCulture));
            Assert.Equal((byte)0, toDali.ConvertBack(0m, typeof(decimal), null, CultureInfo.InvariantCulture));
            Assert.Equal("100.0", Label(100m, 0));
            Assert.Equal("0.1", Label(0.1m, 0));
            // 50 % falls between level 228 (about 49.17 %) and level 229 (about 50.50 %). 229 is
            // nearer, so the label shows the level's own value, 50.5, not the 50 that went in.
            Assert.Equal("50.5", Label(50m, 0));
            Assert.Equal("50,5", Label(50m, 0, "de-DE"));
        }

        [Fact]
        public void LevelsBelowTheMinimumAndZeroAreOff()
        {
            Assert.Equal("OFF", Label(0m, 0));
            // 5 % maps to level 144, about 4.96 %, which is below the minimum 10 and so reads OFF.
            Assert.Equal("OFF", Label(5m, 10f));
            // The diagram stores its minimum through DaliLevel as a float: that level itself is on.
            Assert.Equal("0.1", Label(0.1m, (float)(double)new DaliLevel(1)));
            var percent = new PercentConverter();
            Assert.Equal("OFF", percent.Convert(0m, typeof(string), null, CultureInfo.InvariantCulture));
            // PercentConverter formats with the culture it is given, so de-DE yields a comma
            // separator.
            Assert.Equal("30,0", percent.Convert(30m, typeof(string), null, new CultureInfo("de-DE")));
        }

        [Fact]
        public void MainWindowVMStartsUnchangedAndServiceSwitchesExpertModus()
        {
            BaseViewModel vm = new MainWindowVM();
            var raised = new List<string>();
            vm.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);
            // Changed starts false, so an Exit at this point would ask WPF to shut down.
            Assert.False((bool)vm.GetValue("Changed"));

            ((RelayCommand)vm.GetValue("Service")).Execute(null);
            Assert.True((bool)vm.GetValue("ExpertModus"));
            ((RelayCommand)vm.GetValue("Service")).Execute(null);
            Assert.False((bool)vm.GetValue("ExpertModus"));
            // Each Service execution flips ExpertModus and raises exactly one notification for it.
            Assert.Equal(new[] { "ExpertModus", "ExpertModus" }, raised);

            // With changes the program keeps running: no shutdown is asked of WPF.
            ((MainWindowVM)vm).Changed = true;
            ((RelayCommand)vm.GetValue("Exit")).Execute(null);
        }
    }
}
