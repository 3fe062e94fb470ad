/*
 * Reads each resource string and image the program uses through the generated Resources class. It
 * fails if any string is null or empty or if an image has an unexpected width.
 */
using Syrovio.Dalieco.Properties;
using Xunit;

namespace Dalieco.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void EveryStringAndImageTheProgramReadsIsEmbedded()
        {
            Assert.All(new[]
            {
                Resources.APP_IS_RUNNING, Resources.IDS_ApplicationTitle, Resources.IDS_TabHeaderAbout, Resources.IDS_TabHeaderDevice,
                Resources.IDS_TabHeaderDiagnose, Resources.IDS_TabHeaderEula, Resources.IDS_TabHeaderReleaseNotes, Resources.IDS_CanvasOff,
                Resources.IDS_CanvasOn, Resources.IDS_CanvasStandBy1, Resources.IDS_CanvasStandBy2, Resources.IDS_CanvasRegulated, Resources.IDS_CanvasOffset,
            }, text => Assert.False(string.IsNullOrEmpty(text)));
            // The small icons are all expected to be 32 pixels wide, so an icon of another size
            // fails here.
            Assert.All(new[]
            {
                Resources.AutoOff, Resources.AutoOn, Resources.Clock, Resources.Legend, Resources.LightOff, Resources.LightOn,
                Resources.LightRegulationDown, Resources.LightRegulationUp, Resources.ManualOn,
            }, icon => Assert.Equal(32, icon.Width));
            // The logo's width is checked against the 48 in its resource name.
            Assert.Equal(48, Resources.Logo_DALIeco_48x48.Width);
        }
    }
}
