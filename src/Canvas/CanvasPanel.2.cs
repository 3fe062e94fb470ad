using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Canvas
{
    public class CanvasPanel : Panel
    {
        /// <summary>
        /// Arrowhead size in pen-width units. It is also reserved in the total offsets.
        /// </summary>
        private const float CapsDiameter = 4f;

        private float offset = 40f;
        private float coordinateOffsetRight = 80f;
        private float? offsetRight = null;
        private float offsetLabelAxisY;
        private float offsetSelectionImage = 35f;
        private float? coordinateOffsetTop = null;
        private float offsetTop = 70f;
        private float offsetLabelX = 18f;
        private float height;
        private bool sumSign = true;
        private PointF sumPoint = Point.Empty;
        private string sumString = string.Empty;
        private Image selectionImage;
        private bool showSelection = true;
        private PointF selectedPoint = new PointF();
        private Color coordinateSystemColor = Color.Blue;
        private int coordinateSystemDiameter = 2;
        private Font drawFontInfinite = new Font("Microsoft Sans Serif", 14f);
        private bool infinite = false;
        private List<byte> levels = new List<byte>();
        private string labelAxisX = string.Empty;
        private string labelAxisY = string.Empty;
        private SolidBrush drawBrush = new SolidBrush(Color.Black);
        private List<Path> paths = new List<Path>();

        private Font drawFont = new Font("Microsoft Sans Serif", 8f);
        private ushort canvasMinWidth = 280;
        private ushort canvasMinHeight = 130;
        private IContainer components;

        public CanvasPanel()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // The layout depends on Width and Height, so any resize must trigger a full repaint.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.UserMouse, true);

            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<Path> Paths
        {
            get
            {
                return this.paths;
            }
            set
            {
                paths = value;
            }
        }

        public System.Drawing.Color ColorCoordinateSystem
        {
            get
            {
                return this.coordinateSystemColor;
            }
            set
            {
                this.coordinateSystemColor = value;
            }
        }

        public ushort CanvasMinWidth
        {
            get
            {
                return this.canvasMinWidth;
            }
            set
            {
                this.canvasMinWidth = value;
            }
        }

        public ushort CanvasMinHeight
        {
            get
            {
                return this.canvasMinHeight;
            }
            set
            {
                this.canvasMinHeight = value;
            }
        }

        public float OffsetSelectionImage
        {
            get
            {
                return this.offsetSelectionImage;
            }
            set
            {
                this.offsetSelectionImage = value;
            }
        }

        public Image SelectionImage
        {
            get
            {
                return this.selectionImage;
            }
            set
            {
                this.selectionImage = value;
            }
        }

        public bool ShowSelection
        {
            get
            {
                return this.showSelection;
            }
            set
            {
                this.showSelection = value;
            }
        }

        public int CoordinateSystemDiameter
        {
            get
            {
                return this.coordinateSystemDiameter;
            }
            set
            {
                this.coordinateSystemDiameter = value;
            }
        }

        public float CoordinateOffset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }

        public virtual float CoordinateOffsetRight
        {
            get
            {
                return this.coordinateOffsetRight;
            }

            set
            {
                this.coordinateOffsetRight = value;
            }
        }

        public virtual float OffsetRight
        {
            get
            {
                // Falls back to CoordinateOffsetRight while unset. The default TotalOffsetRight is
                // therefore 80+80+4 = 164.
                return this.offsetRight ?? this.coordinateOffsetRight;
            }

            set
            {
                this.offsetRight = value;
            }
        }

        public virtual float CoordinateOffsetTop
        {
            get
            {
                // Backed by offsetTop, default 70. OffsetTop below uses the nullable
                // coordinateOffsetTop instead, which reads as 0 until assigned.
                return this.offsetTop;
            }
            set
            {
                this.offsetTop = value;
            }
        }

        public virtual float OffsetTop
        {
            get
            {
                return this.coordinateOffsetTop ?? 0f;
            }
            set
            {
                this.coordinateOffsetTop = value;
            }
        }

        public virtual float Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }

        public float RealHeight
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public string LabelAxisX
        {
            get
            {
                return this.labelAxisX;
            }
            set
            {
                this.labelAxisX = value;
            }
        }

        public float OffsetLabelAxisX
        {
            get
            {
                return this.offsetLabelX;
            }
            set
            {
                this.offsetLabelX = value;
            }
        }

        public string LabelAxisY
        {
            get
            {
                return this.labelAxisY;
            }
            set
            {
                this.labelAxisY = value;
            }
        }

        public float OffsetLabelAxisY
        {
            get
            {
                return this.offsetLabelAxisY;
            }
            set
            {
                this.offsetLabelAxisY = value;
            }
        }

        public bool Infinite
        {
            get
            {
                return this.infinite;
            }
            set
            {
                this.infinite = value;
            }
        }

        public PointF SelectedPoint
        {
            get
            {
                var p = this.selectedPoint;

                // The value is stored with Y negated to match the inverted drawing frame. The
                // getter negates it back, so callers see the sign they set.
                p.Y = -this.selectedPoint.Y;

                return p;
            }
            set
            {
                this.selectedPoint = value;

                this.selectedPoint.Y = -this.selectedPoint.Y;
            }
        }

        public bool SumSign
        {
            get
            {
                return this.sumSign;
            }
            set
            {
                this.sumSign = value;
            }
        }

        public PointF SumPoint
        {
            get
            {
                return this.sumPoint;
            }
            set
            {
                this.sumPoint = value;
            }
        }

        public string SumString
        {
            get
            {
                return this.sumString;
            }
            set
            {
                this.sumString = value;
            }
        }

        public Font DrawFont
        {
            get
            {
                return this.drawFont;
            }

            set
            {
                this.drawFont = value;
            }
        }

        [Browsable(false)]
        public bool DesignMode
        {
            get
            {
                // The hosting form's site decides first, then the parent's site, and this
                // control's own site only when it has neither.
                Form parentForm = this.FindForm();
                Control parentControl = this.Parent;
                if (parentForm != null) return parentForm.Site != null &&
                                                parentForm.Site.DesignMode;
                if (parentControl != null) return parentControl.Site != null &&
                                                  parentControl.Site.DesignMode;
                return this.Site != null && this.Site.DesignMode;
            }
        }

        public KeyValuePair<PointF, string>[] XLabels { get; set; }

        [DefaultValueAttribute(100f)]
        [DisplayName("HMax")]
        public float HorizontalMax { get; set; }

        [DisplayName("HMin")]
        [DefaultValueAttribute(0f)]
        public float HorizontalMin { get; set; }

        [DefaultValueAttribute(100f)]
        [DisplayName("VMax")]
        public float VerticalMax { get; set; }

        [DisplayName("VMin")]
        [DefaultValueAttribute(0f)]
        public float VerticalMin { get; set; }

        protected float TotalOffsetRight
        {
            get
            {
                // The total room kept right of the relative 100% line. It includes CapsDiameter,
                // so relative plots stop short of the arrow tips.
                return this.CoordinateOffsetRight + this.OffsetRight + CapsDiameter;
            }
        }

        protected float TotalOffsetTop
        {
            get
            {
                // With the defaults, 70+0+4 = 74 px of room above the relative 100% line.
                return this.CoordinateOffsetTop + this.OffsetTop + CapsDiameter;
            }
        }

        private float HorizontalRange { get { return HorizontalMax - HorizontalMin; } }

        private float VerticalRange { get { return VerticalMax - VerticalMin; } }

        protected static float Invert(float digit)
        {
            return -digit;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // In the designer only the base painting runs, so no chart is drawn there.
            if (DesignMode)
            {
                base.OnPaint(e);
                return;
            }

            // backbuffer
            using (var canvasBackBuffer = new Bitmap(this.Width, this.Height))
            {
                Graphics g = Graphics.FromImage(canvasBackBuffer);
                {
                    Control ctrl = this.Parent;
                    var col = this.BackColor;

                    // Walks up the parents until a non-transparent BackColor is found. The back
                    // buffer starts empty, so the panel's own transparent color would leave it
                    // unpainted. If every ancestor is transparent, the fill draws nothing.
                    while (ctrl != null && Color.Transparent == col)
                    {
                        col = ctrl.BackColor;
                        ctrl = ctrl.Parent;
                    }

                    using (var bBgr = new SolidBrush(col))
                    {
                        // background
                        g.FillRectangle(bBgr, 0f, 0f, this.Width, this.Height);
                    }
                }

                // Moves the origin to the bottom-left corner. From here on, y grows downward, so
                // every point above the x-axis has a negative y. That is why data Y values pass
                // through Invert or are negated before drawing.
                g.TranslateTransform(0f, this.Height);

                // The plot height in pixels, used to scale absolute Y values in the fill colors.
                // 285 - 70 - 40 gives 175 with the defaults.
                this.height = this.Height - this.offsetTop - this.offset;

                // coordinate system
                DrawCoordinateSystem(g);

                // The axes are always drawn, but the paths only when the panel is larger than the
                // minimum size in both directions.
                if (this.Height > this.canvasMinHeight && this.Width > this.canvasMinWidth)
                {
                    if (Paths != null)
                    {
                        // All fills are drawn before any lines. A fill with a higher ZOrder
                        // therefore never covers another path's lines or labels. OrderBy is
                        // evaluated once for each loop.
                        var selectedpaths = paths.OrderBy(item => item.ZOrder);

                        foreach (var p in selectedpaths)
                        {
                            this.FillPolygon(g, p);
                        }

                        foreach (var p in selectedpaths)
                        {
                            this.DrawPath(g, p);
                        }
                    }
                }

                // The finished chart reaches the screen in a single DrawImage call.
                e.Graphics.DrawImage(canvasBackBuffer, 0f, 0f);
            }
        }

        /// <summary>
        /// At runtime the background is painted into the back buffer inside OnPaint. Skipping the
        /// base background here, together with AllPaintingInWmPaint, avoids painting the surface
        /// twice.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (DesignMode)
            {
                base.OnPaintBackground(e);
            }
        }

        protected void DrawVerticalLines(Graphics g, Path p)
        {
            var smooth = g.SmoothingMode;

            g.SmoothingMode = SmoothingMode.Default;

            using (var pen = new Pen(p.ColorVerticalLines, 1f))
            {
                try
                {
                    // Converts the extra top room into percent of the plot height and adds it to
                    // 100, so relative markers reach past or short of 100%. With OffsetTop 0 and
                    // Height 285 this is (0-4)/171*100 ≈ -2.3, so the markers end just below the
                    // 100% line.
                    float offsetTop = (this.OffsetTop - CapsDiameter) / (this.Height - this.CoordinateOffset - this.TotalOffsetTop) * 100f;

                    // The first point gets a marker only when FirstVerticalLine is set.
                    foreach (var item in p.Points.Skip(p.FirstVerticalLine ? 0 : 1))
                    {
                        pen.DashStyle = DashStyle.DashDotDot;

                        var p1 = p.IsPointsRelative ? Relative(new PointF(item.X, 0f)) : new PointF(item.X, Invert(this.CoordinateOffset));

                        var p2 = p.IsPointsRelative ? Relative(new PointF(item.X, 100f + offsetTop)) : new PointF(item.X, Invert(this.Height - this.CoordinateOffset));

                        g.DrawLine(pen, p1, p2);
                    }
                }
                catch
                {
                }
            }

            g.SmoothingMode = smooth;
        }

        protected void DrawInfiniteSymbol(Graphics g, Path p)
        {
            if (p == null || p.Points == null || p.Points.Count == 0)
            {
                return;
            }

            var lastPoint = p.IsPointsRelative ? Relative(p.Points.Last()) : p.Points.Last();

            // Places the sign 1 px to the right of the last point and 11 px above it. Negative y
            // is upward.
            var location = new PointF(lastPoint.X + 1f, lastPoint.Y - 11f);

            g.DrawString("∞", this.drawFontInfinite, this.drawBrush, location);
        }

        protected void DrawPointsWithInformation(Graphics g, Path p)
        {
            var f = p.Font != null ? p.Font : this.DrawFont;

            foreach (var Point in p.PointsWithInformationFormated.Values)
            {
                PointF point = p.IsPointsRelative ? Relative(Point.Key.Key) : new PointF(Point.Key.Key.X, Invert(Point.Key.Key.Y));

                // The stored offset is added in pixels after placement. Y is added as it stands,
                // so a positive offset moves the text downward here, unlike the icon offsets.
                point.X += Point.Key.Value.X;
                point.Y += Point.Key.Value.Y;

                { // print information with new (invert) colors
                    var information = Point.Value.Key;

                    if (p.InformationInverted)
                    {
                        var SolidBrush = new SolidBrush(Color.FromArgb(255 - p.Color.R, 255 - p.Color.G, 255 - p.Color.B));

                        var informationsize = g.MeasureString(information, f);

                        var format = Point.Value.Value;
                        var x = point.X;
                        var y = point.Y;

                        // Computes the top-left of the text box from the alignment, so the filled
                        // rectangle covers exactly where DrawString places the text. Centre
                        // subtracts half the width and Far the full width, then both fall through
                        // to the vertical alignment. A 40 px wide text centred on x=100 starts at
                        // 80.
                        switch (format.Alignment)
                        {
                            case StringAlignment.Center:
                                x -= informationsize.Width / 2;
                                goto case StringAlignment.Near;

                            case StringAlignment.Far:
                                x -= informationsize.Width;
                                goto case StringAlignment.Near;

                            case StringAlignment.Near:

                                switch (format.LineAlignment)
                                {
                                    case StringAlignment.Center:
                                        y -= informationsize.Height / 2;
                                        goto case StringAlignment.Near;

                                    case StringAlignment.Far:
                                        y -= informationsize.Height;
                                        goto case StringAlignment.Near;

                                    case StringAlignment.Near:

                                        var rectangle = new System.Drawing.RectangleF(new PointF(x, y), informationsize);

                                        g.FillRectangle(new SolidBrush(p.Color), rectangle);

                                        g.DrawString(information, f, SolidBrush, point, Point.Value.Value);

                                        // continue skips the plain black DrawString below, so
                                        // inverted labels are drawn once, in the inverted color on
                                        // a path-colored box.
                                        continue;

                                    default:
                                        throw new ArgumentOutOfRangeException("format.Alignment");
                                }

                            default:
                                throw new ArgumentOutOfRangeException("format.Alignment");

                        }
                    }
                }

                g.DrawString(Point.Value.Key, f, this.drawBrush, point, Point.Value.Value);
            }
        }

        protected void DrawPath(Graphics graphics, Path p)
        {
            var smoothMode = graphics.SmoothingMode;

            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // A line needs at least two points. Clipping, points, markers and the infinity sign
            // are all tied to that same check.
            if (p.Points != null && p.Points.Count > 1)
            {
                // reduce graphics painting
                var clip = graphics.Clip;

                var widthRange = this.Relative(new PointF(100f, 100f));
                widthRange.X -= this.Relative(new PointF(0f, 0f)).X;
                widthRange.Y -= this.Relative(new PointF(0f, 0f)).Y + OffsetTop;

                graphics.Clip = new Region(new RectangleF(Relative(new PointF(0f, 0f)), new SizeF(widthRange.X, widthRange.Y)));

                DrawLines(graphics, p);

                if (p.PaintPoints)
                {
                    if (p.DiameterPoints != 0)
                    {
                        DrawPoints(graphics, p);
                    }
                }

                if (p.VerticalLines)
                {
                    DrawVerticalLines(graphics, p);
                }

                graphics.Clip = clip;

                // Drawn after the clip is restored, so the sign next to the last point is not cut
                // off at the plot edge.
                if (this.infinite && p.InfiniteSymbol)
                {
                    DrawInfiniteSymbol(graphics, p);
                }
            }

            if (p.PointsWithInformation != null)
            {
                DrawPointsWithInformation(graphics, p);
            }

            // Segments join consecutive entries, so fewer than two entries draw nothing here.
            if (p.PointsWithInformationDeluxe != null && p.PointsWithInformationDeluxe.Count > 1)
            {
                DrawLinesWithInformationDeluxe(graphics, p);
            }

            if (p.ListOfIconsAtPoints != null)
            {
                DrawIcons(graphics, p);
            }

            graphics.SmoothingMode = smoothMode;
        }

        protected void FillPolygon(Graphics g, Path path)
        {
            if (path.FillPolygon)
            {
                try
                {
                    // Relative points go through Relative. Absolute points only have Y negated, so
                    // they are pixel distances from the bottom edge.
                    var vertex = path.Points.ConvertAll(item => path.IsPointsRelative ? Relative(item) : new PointF(item.X, -item.Y)).ToArray();

                    if (!path.VerticalShading)
                    {
                        //// horizontal shading [first to the last vertex, color (first color to second color)]
                        using (var linGrBrush = new LinearGradientBrush(vertex.First(), vertex.Last(), path.FillColor2, path.FillColor1))
                        {
                            // The two-color brush set up just above is overridden once
                            // InterpolationColors is assigned. After that, the colors and
                            // positions built below decide the gradient.
                            var shadingVertex = new ColorBlend();

                            // point ratio (percentage) version

                            shadingVertex.Colors = path.Points.ConvertAll(item =>
                            {
                                // ytype is the point's height as a fraction of the plot, from 0 at
                                // the axis to 1 at the top. Relative Y=75 gives 0.75, so each
                                // channel is 0.75*FillColor1 + 0.25*FillColor2. Absolute Y is
                                // measured from the axis and scaled by the plot height, and is
                                // clamped below at 0.
                                var ytype = path.IsPointsRelative ? (double)item.Y / 100 : Math.Max((item.Y - this.CoordinateOffset) / this.height, 0);

                                return Color.FromArgb(path.FillColor1.A, Convert.ToInt16(Math.Min(255, (path.FillColor1.R * ytype) + (path.FillColor2.R * (1 - ytype)))), Convert.ToInt16(Math.Min(255, (path.FillColor1.G * ytype) + (path.FillColor2.G * (1 - ytype)))), Convert.ToInt16(Math.Min(255, (path.FillColor1.B * ytype) + (path.FillColor2.B * (1 - ytype)))));
                            }).ToArray();

                            var sortedPoints = path.Points.ToList();
                            sortedPoints.Sort((PointF p1, PointF p2) => p1.X.CompareTo(p2.X));
                            // Positions run from 0 at the smallest X to 1 at the largest, as
                            // ColorBlend requires. For X values 0, 50 and 200, the width is 200
                            // and the positions are 0, 0.25 and 1.
                            var xmin = sortedPoints.First().X;
                            var width = sortedPoints.Last().X - xmin;

                            // let the full gradient start between first and last x
                            shadingVertex.Positions = sortedPoints.ConvertAll(item => (item.X - xmin) / (width / 100f) / 100).ToArray();

                            // Colors stay in the original point order, while Positions are sorted
                            // by X. Each color lines up with its own point only when Points are
                            // already in ascending X.
                            linGrBrush.InterpolationColors = shadingVertex;

                            var path1 = new GraphicsPath();

                            // colors are first to the last vertex
                            vertex = vertex.ToList().ConvertAll(item => new PointF(item.X + path.FixedOffset.X, item.Y - path.FixedOffset.Y)).ToArray();

                            // FixedOffset shifts only the filled outline. The brush was built from
                            // the unshifted vertices, so the gradient does not move with the
                            // polygon.
                            path1.AddLines(vertex);

                            path1.CloseFigure();

                            // area between polygon and x-axis
                            g.FillPath(linGrBrush, path1);
                        }
                    }
                    else
                    {
                        // vertical shading [x-axis, Color (first color to last color)]                    
                        var sortedPoints = path.Points.ToList();
                        // Data Y is sorted ascending, so Last() is the highest point. The fill
                        // color at the top is weighted by that point's height. A top at relative
                        // 60 gives 0.6*FillColor1 + 0.4*FillColor2.
                        sortedPoints.Sort((PointF p1, PointF p2) => p1.Y.CompareTo(p2.Y));

                        double ytype;

                        if (!path.IsPointsRelative)
                        {
                            var lastvert = sortedPoints.Last();

                            ytype = Math.Max((lastvert.Y - this.CoordinateOffset) / this.height, 0);
                        }
                        else
                        {
                            ytype = (double)sortedPoints.Last().Y / 100;
                        }

                        sortedPoints = vertex.ToList();
                        // This sorts pixel Y, which is negative upward, so First() is the topmost
                        // vertex and Last() the lowest. The gradient runs straight down from color
                        // c at the top to FillColor2.
                        sortedPoints.Sort((PointF p1, PointF p2) => p1.Y.CompareTo(p2.Y));

                        var c = Color.FromArgb(path.FillColor1.A, Convert.ToInt16(Math.Min(255, (path.FillColor1.R * ytype) + (path.FillColor2.R * (1 - ytype)))), Convert.ToInt16(Math.Min(255, (path.FillColor1.G * ytype) + (path.FillColor2.G * (1 - ytype)))), Convert.ToInt16(Math.Min(255, (path.FillColor1.B * ytype) + (path.FillColor2.B * (1 - ytype)))));

                        using (var colorgradient = new LinearGradientBrush(sortedPoints.First(), new PointF(sortedPoints.First().X, sortedPoints.Last().Y), c, path.FillColor2))
                        {
                            var path1 = new GraphicsPath();

                            vertex = vertex.ToList().ConvertAll(item => new PointF(item.X + path.FixedOffset.X, item.Y - path.FixedOffset.Y)).ToArray();

                            path1.AddLines(vertex.ToArray());

                            path1.CloseFigure();

                            // area between polygon and x-axis
                            g.FillPath(colorgradient, path1);
                        }
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        protected void DrawCoordinateSystem(Graphics g)
        {
            var currentSmooth = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            using (var sb = new SolidBrush(System.Drawing.Color.Black))
            using (var stringFormat = new StringFormat())
            {
                stringFormat.Alignment = StringAlignment.Center;

                using (var pen = new Pen(this.ColorCoordinateSystem, this.CoordinateSystemDiameter))
                {
                    // x-labels
                    if (this.XLabels != null)
                    {
                        // Label keys are used as given, so they must already be pixel positions in
                        // the translated frame, with negative y above the bottom edge.
                        foreach (var Label in this.XLabels)
                        {
                            g.DrawString(Label.Value, this.drawFont, Brushes.Black, Label.Key, stringFormat);
                        }

                        // sum sign
                        if (!this.infinite && PointF.Empty != this.sumPoint && this.sumString != string.Empty)
                        {
                            // The sum text is drawn only when XLabels is set, infinite mode is
                            // off, and both a point and a text are given.
                            using (var format = new StringFormat() { Alignment = StringAlignment.Near })
                            {
                                if (this.sumSign)
                                {
                                    using (var symbol = new Font("Symbol", 8f))
                                    {
                                        var symbolString = "S";

                                        // "S" in the Symbol font renders as a sigma. The symbol is
                                        // centred on sumPoint, and the text starts one full symbol
                                        // width right of that point, leaving a half-width gap.
                                        g.DrawString(symbolString, symbol, Brushes.Black, this.sumPoint, stringFormat);

                                        var location = new PointF();

                                        location.X = this.sumPoint.X + g.MeasureString(symbolString, symbol).Width;
                                        location.Y = this.sumPoint.Y;

                                        format.Alignment = StringAlignment.Near;

                                        g.DrawString(this.sumString, this.drawFont, Brushes.Black, location, format);
                                    }
                                }
                                else
                                {
                                    g.DrawString(this.sumString, this.drawFont, Brushes.Black, this.sumPoint, format);
                                }
                            }
                        }
                    }

                    using (GraphicsPath Path = new GraphicsPath())
                    {
                        // filled line cap
                        var capsVertices = new PointF[] { new PointF(Invert(CapsDiameter) / 2f, Invert(CapsDiameter)), new PointF(0f, 0f), new PointF(CapsDiameter / 2f, Invert(CapsDiameter)) };

                        // A 4×4 triangle with its tip at the line end. GDI+ scales a CustomLineCap
                        // by the pen width, so the default width of 2 gives an arrowhead about 8
                        // px across.
                        Path.AddLines(capsVertices);

                        var lineCap = new CustomLineCap(null, Path);

                        pen.CustomEndCap = lineCap;

                        // The y-axis ends CoordinateOffsetTop px below the top edge, and the
                        // x-axis ends CoordinateOffsetRight px short of the right edge. With the
                        // defaults that is 215 px up and x=376.
                        g.DrawLine(pen, new PointF(this.CoordinateOffset, Invert(this.CoordinateOffset)), new PointF(this.CoordinateOffset, Invert(this.Height - this.CoordinateOffsetTop)));
                        g.DrawLine(pen, new PointF(this.CoordinateOffset, Invert(this.CoordinateOffset)), new PointF(this.Width - this.CoordinateOffsetRight, Invert(this.CoordinateOffset)));
                    }

                    // Centred between the origin and the x-axis end, and offsetLabelX px below the
                    // axis. -40+18 puts it 22 px above the bottom edge.
                    var labelLocation = new PointF(((this.Width - this.CoordinateOffset - this.CoordinateOffsetRight) / 2f) + this.CoordinateOffset, -this.CoordinateOffset + this.offsetLabelX);

                    g.DrawString(this.labelAxisX, this.drawFont, sb, labelLocation, stringFormat);

                    labelLocation.X = ((this.Height - this.CoordinateOffset - this.CoordinateOffset) / 2f) + this.CoordinateOffset;
                    labelLocation.Y = this.CoordinateOffset - this.offsetLabelAxisY;

                    // y-label is drawn rotated
                    float angle = -90f;

                    // After a -90° rotation, a point (X, Y) lands at screen (Y, -X). So
                    // labelLocation.X becomes the height above the bottom edge and labelLocation.Y
                    // becomes the horizontal position. With Height 285 the label is centred 142.5
                    // px above the bottom.
                    g.RotateTransform(angle);

                    stringFormat.Alignment = StringAlignment.Center;
                    // Far line alignment makes the rotated text end at labelLocation.Y, so the
                    // label sits left of that x position.
                    stringFormat.LineAlignment = StringAlignment.Far;

                    g.DrawString(this.labelAxisY, this.drawFont, sb, labelLocation, stringFormat);

                    // Undoes the rotation. OnPaint draws the paths with this same Graphics after
                    // the axes, so they need the unrotated frame.
                    g.RotateTransform(-angle);
                }
            }

            g.SmoothingMode = currentSmooth;
        }

        protected PointF Relative(PointF p)
        {
            // Maps a point given in percent (0–100 on each axis) to pixels in the translated
            // frame. With Width 456, Height 285 and default offsets, the x span is 456-40-164 =
            // 252, so X=50 gives 126+40 = 166. The y span is 285-40-74 = 171, so Y=100 gives
            // -(171+40) = -211.
            return new PointF((p.X / 100f) * (this.Width - this.CoordinateOffset - this.TotalOffsetRight) + this.CoordinateOffset, Invert((p.Y / 100f) * (this.Height - this.CoordinateOffset - this.TotalOffsetTop) + this.CoordinateOffset));
        }

        protected string UniquePathName()
        {
            int number = 0;

            // Returns the first "Path_n" not yet used, counting from 0.
            while (paths.Find(item => item.Name == string.Format("Path_{0}", number)) != null)
            {
                number = number + 1;
            }

            return string.Format("Path_{0}", number);
        }

        private void DrawLines(Graphics graphics, Path p)
        {
            using (var layer = new Pen(p.Color, p.Diameter))
            {
                layer.DashStyle = p.Style;

                try
                {
                    var relative = p.Points.ConvertAll(item =>
                        {
                            // FixedOffset moves points in pixels: positive X to the right,
                            // positive Y upward.
                            var point = p.IsPointsRelative ? Relative(item) : new PointF(item.X, -item.Y);

                            point = new PointF(point.X + p.FixedOffset.X, point.Y - p.FixedOffset.Y);

                            return point;
                        }).ToArray();

                    graphics.DrawLines(layer, relative);
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void DrawLinesWithInformationDeluxe(Graphics graphics, Path p)
        {
            using (var layer = new Pen(p.Color, p.Diameter))
            {
                for (int i = 0; i < p.PointsWithInformationDeluxe.Count - 1; i++)
                {
                    // These coordinates are always treated as absolute pixels, whatever
                    // IsPointsRelative says. Only Y is negated.
                    graphics.DrawLine(layer, p.PointsWithInformationDeluxe[i].Key.X, -p.PointsWithInformationDeluxe[i].Key.Y, p.PointsWithInformationDeluxe[i + 1].Key.X, -p.PointsWithInformationDeluxe[i + 1].Key.Y);
                }
            }

            var f = p.Font != null ? p.Font : this.DrawFont;

            foreach (var item in p.PointsWithInformationDeluxe)
            {
                if (item.Value == null)
                {
                    continue;
                }

                using (var stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = item.Value.Informationformat.Alignment;
                    stringFormat.LineAlignment = item.Value.Informationformat.LineAlignment;

                    // The separate text position is used only when both of its coordinates are
                    // non-zero. Otherwise the text sits at the data point.
                    if (item.Value.InformationPoint.X != 0 && item.Value.InformationPoint.Y != 0)
                    {
                        var point = item.Value.InformationPoint;

                        point.Y = -item.Value.InformationPoint.Y;

                        var information = item.Value.Information;

                        graphics.DrawString(information, f, this.drawBrush, point, stringFormat);
                    }
                    else
                    {
                        var invisible = item.Key;

                        invisible.Y = -item.Key.Y;

                        var information = item.Value.Information;

                        graphics.DrawString(information, f, this.drawBrush, invisible, stringFormat);
                    }
                }
            }
        }

        private void DrawPoints(Graphics graphics, Path p)
        {
            using (var pen = new Pen(p.ColorPoints, p.Diameter))
            {
                try
                {
                    var location = new Rectangle();
                    location.Height = p.DiameterPoints;
                    location.Width = p.DiameterPoints;

                    // In infinite mode the last point gets no circle, since the infinity sign
                    // marks it instead.
                    var selectedPoints = p.Points.Take(this.infinite ? p.Points.Count - 1 : p.Points.Count);

                    foreach (var vertex in selectedPoints)
                    {
                        var relative = p.IsPointsRelative ? Relative(vertex) : vertex;

                        // DiameterPoints / 2 is integer division. It centres the circle's bounding
                        // box on the point.
                        location.X = Convert.ToInt16(relative.X) - (p.DiameterPoints / 2);
                        location.Y = -(Convert.ToInt16(relative.Y) + (p.DiameterPoints / 2));

                        graphics.DrawEllipse(pen, location);
                    }
                }
                catch
                {
                    return;
                }
            }
        }

        private void DrawIcons(Graphics graphics, Path p)
        {
            try
            {
                foreach (var item in p.ListOfIconsAtPointsWithOffset)
                {
                    var displayRectangle = new Rectangle();

                    if (p.IsPointsRelative)
                    {
                        var location = this.Relative(item.Value.Key.Location);

                        // Offsets are in pixels: X is added and Y subtracted, so a positive Y
                        // moves the icon up. Convert.ToInt16 rounds to the nearest integer.
                        displayRectangle.X = (int)Convert.ToInt16(location.X + item.Value.Value.X);
                        displayRectangle.Y = (int)Convert.ToInt16(location.Y - item.Value.Value.Y);
                    }
                    else
                    {
                        displayRectangle.X = (int)Convert.ToInt16(item.Value.Key.X + item.Value.Value.X);
                        displayRectangle.Y = (int)Convert.ToInt16(item.Value.Key.Y - item.Value.Value.Y);
                    }

                    displayRectangle.Width = (int)Convert.ToInt16(item.Value.Key.Width);
                    displayRectangle.Height = (int)Convert.ToInt16(item.Value.Key.Height);

                    graphics.DrawIcon(item.Key, displayRectangle);
                }
            }
            catch
            {
                return;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                this.drawBrush.Dispose();
                this.drawFontInfinite.Dispose();
                this.drawFont.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // this
            // 
            this.BackColor = Color.Transparent;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "Panel";
            this.Size = new Size(456, 285);
            this.ResumeLayout(false);

        }

        [Serializable]
        public class Path
        {
            private Color fillColor2 = Color.Black;

            /// <summary>
            /// Points may stay null. Drawing then skips lines, points and markers for this path.
            /// </summary>
            public Path(List<PointF> points = null, string name = null, bool isRelative = false, PointF fixedOffset = new PointF())

            {
                Points = points;
                IsPointsRelative = isRelative;
                FixedOffset = fixedOffset;
                Name = name;

            }

            public List<PointF> Points { get; set; }

            public bool IsPointsRelative { get; set; }

            public List<KeyValuePair<PointF, string>> PointsWithInformation
            {
                get
                {
                    if (this.PointsWithInformationFormated != null)
                    {
                        // Returns only the points and texts. Offsets and formats are dropped.
                        return (this.PointsWithInformationFormated.Values.ToList().ConvertAll(item => new KeyValuePair<PointF, string>(item.Key.Key, item.Value.Key)));
                    }
                    else
                    {
                        return null;
                    }
                }
                set
                {
                    // Assigning replaces every existing entry, and the value must not be null.
                    // Each text gets a zero offset and a format that centres it horizontally above
                    // its point.
                    this.PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();

                    foreach (var item in value)
                    {
                        var format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Far };

                        var pointWithInformationFormated = new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>(new KeyValuePair<PointF, PointF>(item.Key, PointF.Empty), new KeyValuePair<string, StringFormat>(item.Value, format));

                        this.PointsWithInformationFormated.Add(UniquePointName(), pointWithInformationFormated);
                    }
                }
            }

            public Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>> PointsWithInformationFormated { get; set; }

            public List<KeyValuePair<PointF, InformationDeluxe>> PointsWithInformationDeluxe { get; set; }

            public Color Color { get; set; }

            public Font Font { get; set; }

            public DashStyle Style { get; set; }

            public int Diameter { get; set; }

            public string Information { get; set; }

            public Point InformationPoint { get; set; }

            public bool FillPolygon { get; set; }

            public Color FillColor1 { get; set; }

            public Color FillColor2
            {
                get { return this.fillColor2; }
                set { this.fillColor2 = value; }
            }

            public bool PaintPoints { get; set; }

            public Color ColorPoints { get; set; }

            public int DiameterPoints { get; set; }

            public bool VerticalLines { get; set; }

            public Color ColorVerticalLines { get; set; }

            public bool FirstVerticalLine { get; set; }

            public bool InfiniteSymbol { get; set; }

            public bool VerticalShading { get; set; }

            public List<KeyValuePair<Icon, RectangleF>> ListOfIconsAtPoints
            {
                get
                {
                    if (this.ListOfIconsAtPointsWithOffset != null)
                    {
                        return this.ListOfIconsAtPointsWithOffset.ConvertAll(item => new KeyValuePair<Icon, RectangleF>(item.Key, item.Value.Key));
                    }
                    else
                    {
                        return null;
                    }
                }
                set
                {
                    // Assigning replaces all icons with a zero offset, and the value must not be
                    // null.
                    this.ListOfIconsAtPointsWithOffset = value.ConvertAll(item => new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(item.Key, new KeyValuePair<RectangleF, PointF>(item.Value, PointF.Empty)));
                }
            }

            public List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>> ListOfIconsAtPointsWithOffset { get; set; }

            /// <summary>
            /// Settable only through the constructor or a subclass.
            /// </summary>
            public PointF FixedOffset { get; protected set; }

            public bool InformationInverted { get; set; }

            public uint ZOrder { get; set; }

            public string Name { get; private set; }

            protected string UniquePointName()
            {
                int number = 0;

                // Returns the first free "Point_n" key, counting from 0.
                // PointsWithInformationFormated must already exist.
                while (this.PointsWithInformationFormated.ContainsKey(string.Format("Point_{0}", number)))
                {
                    number = number + 1;
                }

                return string.Format("Point_{0}", number);
            }

            public class InformationDeluxe
            {
                public string Information { get; set; }

                public StringFormat Informationformat { get; set; }

                public PointF InformationPoint { get; set; }
            }
        }
    }
}
