/*
 * Paints the chart panel into bitmaps and checks single pixels to verify filling, outlines,
 * markers, shading, z-order, labels and the minimum-size case, as well as the name indexer and
 * Path's derived properties. Each test builds a Panel with a fixed layout and puts Path objects
 * into it through the name indexer. It then renders the panel with Render and maps relative chart
 * points to bitmap pixels with At. Colours are compared by ARGB value through Same, and Count
 * tallies matching pixels in an area, so a test need not hit an exact pixel.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Path = Canvas.CanvasPanel.Path;

namespace Dalieco.Tests
{
    public class CanvasTests
    {
        /// <summary>
        /// Outline colour of the test paths. An inverted label's text is expected in its
        /// per-channel complement, 205.
        /// </summary>
        static readonly Color Line = Color.FromArgb(50, 50, 50);
        /// <summary>
        /// Fully opaque, so painted fill pixels equal it exactly and Same can match them.
        /// </summary>
        static readonly Color Fill = Color.FromArgb(255, Color.LightGray);

        /// <summary>
        /// The chart canvas as View/DALIecoCanvasPanel.cs sets it up, painted into a bitmap.
        /// </summary>
        class Panel : Canvas.DALIecoCanvasPanel
        {
            /// <summary>
            /// CoordinateOffset 40 is the x where the y axis pixel is checked, and OffsetRight 20
            /// is what the legend test adds 5 to.
            /// </summary>
            public Panel()
            {
                CoordinateOffsetTop = 10;
                OffsetTop = 40;
                CoordinateOffsetRight = 50;
                OffsetRight = 20;
                CoordinateOffset = 40;
                CoordinateSystemDiameter = 2;
                ColorCoordinateSystem = Color.Black;
                ListOfIconsAtPoints = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>();
                PointsWithInformation = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
            }

            public Bitmap Render()
            {
                // Uses the panel's default Width and Height unless a test sets Size before
                // rendering.
                var bitmap = new Bitmap(Width, Height);
                using (var g = Graphics.FromImage(bitmap))
                {
                    // Calls the protected OnPaint directly with a bitmap Graphics, so no window or
                    // message loop is needed.
                    OnPaint(new PaintEventArgs(g, ClientRectangle));
                }
                return bitmap;
            }

            /// <summary>The bitmap pixel of a relative point (0..100 on both axes).</summary>
            public Point At(float x, float y)
            {
                // Relative's Y is added to Height to give the bitmap row, and the result is
                // rounded to the nearest pixel.
                PointF p = Relative(new PointF(x, y));
                return Point.Round(new PointF(p.X, Height + p.Y));
            }
        }

        /// <summary>A relative, filled channel path at the given level, as PreparePath makes it.</summary>
        static Path Channel(string name, float level, Color fill, uint zOrder)
        {
            // The four points form a rectangle from the X axis up to the level across the whole
            // width, so everything below the level is filled and everything above it is not.
            return new Path(new List<PointF> { new PointF(0, 0), new PointF(0, level), new PointF(100, level), new PointF(100, 0) }, name, true)
            {
                Color = Line,
                Diameter = 2,
                Style = DashStyle.Solid,
                FillPolygon = true,
                FillColor1 = fill,
                FillColor2 = fill,
                ZOrder = zOrder,
            };
        }

        static Color Pixel(Bitmap bitmap, Point p)
        {
            return bitmap.GetPixel(p.X, p.Y);
        }

        /// <summary>
        /// Compares ARGB values because a named Color and one built by FromArgb are not equal under
        /// == even with the same components.
        /// </summary>
        static bool Same(Color a, Color b)
        {
            return a.ToArgb() == b.ToArgb();
        }

        [Fact]
        public void ChannelPathIsFilledAndOutlinedInsideTheAxes()
        {
            var panel = new Panel();
            panel["Ch1"] = Channel("Ch1", 50, Fill, 1);
            using (Bitmap bitmap = panel.Render())
            {
                // (25, 25) lies under level 50 and must carry the fill; (25, 75) lies above it and
                // must not.
                Assert.True(Same(Fill, Pixel(bitmap, panel.At(25, 25))));
                Assert.False(Same(Fill, Pixel(bitmap, panel.At(25, 75))));
                Point onLine = panel.At(50, 50);
                // The 2-pixel outline may land one row above or below the rounded point, so rows
                // -1 to +1 are searched.
                Assert.Contains(Enumerable.Range(-1, 3), dy => Same(Line, bitmap.GetPixel(onLine.X, onLine.Y + dy)));
                // The y axis, in ColorCoordinateSystem.
                Assert.True(Same(Color.Black, Pixel(bitmap, new Point(40, panel.At(0, 75).Y))));
            }
        }

        [Fact]
        public void MarkersSitOnTheirRelativePoints()
        {
            var panel = new Panel();
            panel["Ch1"] = new Path(new List<PointF> { new PointF(25, 50), new PointF(75, 50) }, "Ch1", true)
            {
                Color = Line,
                Diameter = 2,
                PaintPoints = true,
                ColorPoints = Color.FromArgb(255, Color.Red),
                DiameterPoints = 10,
            };
            using (Bitmap bitmap = panel.Render())
            {
                Point marker = panel.At(25, 50);
                // The marker of diameter 10 is sought in a 14 by 14 box centred on the point,
                // which leaves room for rounding. One red pixel is enough to pass.
                Assert.True(Count(bitmap, new Rectangle(marker.X - 7, marker.Y - 7, 14, 14), c => Same(Color.FromArgb(255, Color.Red), c)) > 0);
            }
        }

        [Fact]
        public void ShadingFollowsEachPointsHeightAlongX()
        {
            var panel = new Panel();
            // Not in ascending X: the point at X 20 is half high, the one at X 80 full high.
            panel["Ch1"] = new Path(new List<PointF> { new PointF(0, 0), new PointF(80, 100), new PointF(20, 50), new PointF(100, 0) }, "Ch1", true)
            {
                Color = Line,
                FillPolygon = true,
                FillColor1 = Color.FromArgb(255, Color.Red),
                FillColor2 = Color.FromArgb(255, Color.Blue),
            };
            using (Bitmap bitmap = panel.Render())
            {
                // Near X 25 the nearby point is half high, so red is expected only partly, between
                // 100 and 180. Near X 75 the full-high point should give 220 to 255. The shading
                // is thus expected to follow each point's X, not its position in the list.
                Assert.InRange(Pixel(bitmap, panel.At(25, 10)).R, 100, 180);
                Assert.InRange(Pixel(bitmap, panel.At(75, 5)).R, 220, 255);
            }
        }

        [Fact]
        public void BelowTheMinimumSizeOnlyTheCoordinateSystemIsDrawn()
        {
            // At 456 by 120 the channel fill must not appear, while the y axis at x 40 still must.
            var panel = new Panel { Size = new Size(456, 120) };
            panel["Ch1"] = Channel("Ch1", 50, Fill, 1);
            using (Bitmap bitmap = panel.Render())
            {
                Assert.False(Same(Fill, Pixel(bitmap, panel.At(25, 25))));
                Assert.True(Same(Color.Black, Pixel(bitmap, new Point(40, panel.At(0, 75).Y))));
            }
        }

        [Fact]
        public void HigherZOrderPaintsOverLowerWhateverTheListOrder()
        {
            var panel = new Panel();
            // Ch2 is added first with the higher ZOrder 2, and Ch1 after it with ZOrder 1. At (25,
            // 25) both overlap and Ch2's red must win, while (25, 65) lies only inside Ch1, which
            // reaches 80.
            panel["Ch2"] = Channel("Ch2", 50, Color.FromArgb(255, Color.Red), 2);
            panel["Ch1"] = Channel("Ch1", 80, Fill, 1);
            using (Bitmap bitmap = panel.Render())
            {
                Assert.True(Same(Color.FromArgb(255, Color.Red), Pixel(bitmap, panel.At(25, 25))));
                Assert.True(Same(Fill, Pixel(bitmap, panel.At(25, 65))));
            }
        }

        [Fact]
        public void IndexerKeepsOnePathPerNameAndPutsTheNewOneLast()
        {
            var panel = new Panel();
            panel["Ch1"] = Channel("Ch1", 50, Fill, 1);
            panel["Ch2"] = Channel("Ch2", 30, Fill, 1);
            Path replacement = Channel("Ch1", 70, Fill, 1);
            // Setting an existing name replaces the old path instead of adding a second one, and
            // the replacement moves to the end of Paths.
            panel["Ch1"] = replacement;
            Assert.Single(panel.Paths, p => p.Name == "Ch1");
            Assert.Same(replacement, panel.Paths.Last());
            Assert.Same(replacement, panel["Ch1"]);
        }

        [Fact]
        public void LabelsAreDrawnPlainAndInverted()
        {
            var panel = new Panel();
            var format = new StringFormat { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };
            // The legend entry pairs the relative point (100, 0) with a second point of
            // OffsetRight + 5, that is 25. This matches the search area that begins 25 pixels
            // right of the point.
            panel.PointsWithInformation.Add("XLegend", new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(
                new KeyValuePair<PointF, PointF>(new PointF(100, 0), new PointF(panel.OffsetRight + 5, 0)), new KeyValuePair<string, StringFormat>("WWW", format)));
            // A null point list: the path only carries an inverted label at (50, 50).
            var level = new Path(null, "LevelCh1", true) { Color = Line, InformationInverted = true, ZOrder = 3 };
            level.PointsWithInformation = new List<KeyValuePair<PointF, string>> { new KeyValuePair<PointF, string>(new PointF(50, 50), "WWW") };
            panel["LevelCh1"] = level;
            using (Bitmap bitmap = panel.Render())
            {
                Point legend = panel.At(100, 0);
                Assert.True(Count(bitmap, new Rectangle(legend.X + 25, legend.Y - 8, 30, 16), c => c.A == 255 && c.R < 128) > 0);
                // Centred above its point: a box in the path colour, the text in its complement.
                Point label = panel.At(50, 50);
                var box = new Rectangle(label.X - 15, label.Y - 14, 30, 14);
                Assert.True(Count(bitmap, box, c => Same(Line, c)) > 0);
                // 205 is 255 - 50 per channel, the complement of Line (50, 50, 50).
                Assert.True(Count(bitmap, box, c => Same(Color.FromArgb(205, 205, 205), c)) > 0);
            }
        }

        /// <summary>
        /// Counts matching pixels with Right and Bottom excluded. Callers keep the area inside the
        /// bitmap, since GetPixel throws outside it.
        /// </summary>
        static int Count(Bitmap bitmap, Rectangle area, System.Func<Color, bool> match)
        {
            int count = 0;
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (match(bitmap.GetPixel(x, y)))
                        count++;
            return count;
        }

        [Fact]
        public void PathSettersFormatLabelsAndResetIconOffsets()
        {
            var path = new Path();
            path.PointsWithInformation = new List<KeyValuePair<PointF, string>>
            {
                new KeyValuePair<PointF, string>(new PointF(1, 2), "a"),
                new KeyValuePair<PointF, string>(new PointF(3, 4), "b"),
            };
            // Setting PointsWithInformation fills PointsWithInformationFormated with one entry per
            // label, keyed Point_ plus its index in list order. Each entry keeps its point and
            // text and gets Center alignment and Far line alignment.
            Assert.Equal(new[] { "Point_0", "Point_1" }, path.PointsWithInformationFormated.Keys);
            var entry = path.PointsWithInformationFormated["Point_1"];
            Assert.Equal(new PointF(3, 4), entry.Key.Key);
            Assert.Equal("b", entry.Value.Key);
            Assert.Equal(StringAlignment.Center, entry.Value.Value.Alignment);
            Assert.Equal(StringAlignment.Far, entry.Value.Value.LineAlignment);

            path.ListOfIconsAtPointsWithOffset = new List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>>
            {
                new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(SystemIcons.Information, new KeyValuePair<RectangleF, PointF>(new RectangleF(1, 2, 3, 4), new PointF(5, 6))),
            };
            // Assigning the icon list to itself runs the setter, which is expected to reset every
            // offset to an empty PointF while keeping each rectangle.
            path.ListOfIconsAtPoints = path.ListOfIconsAtPoints;
            Assert.Equal(new PointF(), path.ListOfIconsAtPointsWithOffset.Single().Value.Value);
            Assert.Equal(new RectangleF(1, 2, 3, 4), path.ListOfIconsAtPointsWithOffset.Single().Value.Key);
        }
    }
}
