namespace Canvas
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;

    public partial class CanvasPanel
    {
        /// <summary>
        /// Diameter of the arrow caps in the coordinate system axes.
        /// </summary>
        private const float CapsDiameter = 4;
        #region Class variables

        private float offset = 40;

        private float coordinateOffsetRight = 80;
        private float? offsetRight = null;

        private float offsetSelectionImage = 35;

        private float coordinateOffsetTop = 70;
        private float? offsetTop = null;

        private float offsetLabelAxisX = 18;
        private float offsetLabelAxisY = 0;

        private bool sumSign = true;

        private PointF sumPoint = Point.Empty;

        private string sumString = string.Empty;

        private bool showSelection = true;

        private Color coordinateSystemColor = Color.Blue;

        private int coordinateSystemDiameter = 2;

        //Min width for drawing this canvas
        private ushort canvasMinWidth = 280;

        //Min height for drawing this canvas
        private ushort canvasMinHeight = 130;

        private List<byte> levels = new List<byte>();

        private Image selectionImage;

        private string labelAxisX = string.Empty;

        private string labelAxisY = string.Empty;

        private float realHeight;

        private PointF selectedPoint;

        private bool infinite;

        /// <summary>
        /// Brushes for the drawing text and various other of the
        /// elements in the canvas
        /// </summary>
        private SolidBrush drawBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// Font style of the infinite symbol char "∞" in case
        /// it's set to be shown in the path.
        /// </summary>
        private Font drawFontInfinite = new Font("Microsoft Sans Serif", 14F);

        /// <summary>
        /// List of paths to be shown in this canvas.
        /// </summary>
        private List<Path> paths = new List<Path>();

        /// <summary>
        /// Font style of the text of the on paint method,
        /// only coordinates.
        /// </summary>
        /// 
        private Font drawFont = new Font("Microsoft Sans Serif", 8F);
        #endregion

        #region Constructor
        public CanvasPanel()
        {
            this.SetStyle(
                   ControlStyles.AllPaintingInWmPaint |
                   ControlStyles.ResizeRedraw |
                   ControlStyles.SupportsTransparentBackColor |
                   ControlStyles.UserPaint |
                   ControlStyles.UserMouse,
               true);
            // Initialize design settings
            InitializeComponent();
        }
        #endregion

        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<Path> Paths
        {
            get
            {
                return paths;
            }

            set
            {
                paths = value;
            }
        }

        public Color ColorCoordinateSystem
        {
            get
            {
                return coordinateSystemColor;
            }

            set
            {
                coordinateSystemColor = value;
            }
        }

        public ushort CanvasMinWidth
        {
            get
            {
                return canvasMinWidth;
            }

            set
            {
                canvasMinWidth = value;
            }
        }

        public ushort CanvasMinHeight
        {
            get
            {
                return canvasMinHeight;
            }

            set
            {
                canvasMinHeight = value;
            }
        }

        public float OffsetSelectionImage
        {
            get
            {
                return offsetSelectionImage;
            }

            set
            {
                offsetSelectionImage = value;
            }
        }

        public Image SelectionImage
        {
            get
            {
                return selectionImage;
            }

            set
            {
                selectionImage = value;
            }
        }

        public bool ShowSelection
        {
            get
            {
                return showSelection;
            }

            set
            {
                showSelection = value;
            }
        }

        public int CoordinateSystemDiameter
        {
            get
            {
                return coordinateSystemDiameter;
            }

            set
            {
                coordinateSystemDiameter = value;
            }
        }

        public float CoordinateOffset
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
            }
        }

        public virtual float CoordinateOffsetRight
        {
            get
            {
                return coordinateOffsetRight;
            }

            set
            {
                coordinateOffsetRight = value;
            }
        }

        public virtual float OffsetRight
        {
            get
            {
                return offsetRight ?? coordinateOffsetRight;
            }
            set
            {
                offsetRight = value;
            }
        }

        protected float TotalOffsetRight
        {
            get
            {
                return CoordinateOffsetRight +
                OffsetRight +
                CapsDiameter;
            }
        }

        protected float TotalOffsetTop
        {
            get
            {
                return CoordinateOffsetTop +
                OffsetTop +
                CapsDiameter;
            }
        }

        public virtual float CoordinateOffsetTop
        {
            get
            {
                return coordinateOffsetTop;
            }

            set
            {
                coordinateOffsetTop = value;
            }
        }

        public virtual float OffsetTop
        {
            get
            {
                return offsetTop ?? 0;
            }
            set
            {
                offsetTop = value;
            }
        }

        public virtual float Offset
        {
            get
            {
                return offset;
            }

            set
            {
                offset = value;
            }
        }

        public float RealHeight
        {
            get
            {
                return realHeight;
            }

            set
            {
                realHeight = value;
            }
        }

        public string LabelAxisX
        {
            get
            {
                return labelAxisX;
            }

            set
            {
                labelAxisX = value;
            }
        }

        public float OffsetLabelAxisX
        {
            get
            {
                return offsetLabelAxisX;
            }

            set
            {
                offsetLabelAxisX = value;
            }
        }

        public string LabelAxisY
        {
            get
            {
                return labelAxisY;
            }

            set
            {
                labelAxisY = value;
            }
        }

        public float OffsetLabelAxisY
        {
            get
            {
                return offsetLabelAxisY;
            }

            set
            {
                offsetLabelAxisY = value;
            }
        }

        public bool Infinite
        {
            get
            {
                return infinite;
            }
            set
            {
                infinite = value;
            }
        }

        public PointF SelectedPoint
        {
            get
            {
                PointF aux = selectedPoint;
                aux.Y = -selectedPoint.Y;
                return aux;
            }

            set
            {
                selectedPoint = value;
                selectedPoint.Y = -selectedPoint.Y;
            }
        }

        public bool SumSign
        {
            get
            {
                return sumSign;
            }

            set
            {
                sumSign = value;
            }
        }

        public PointF SumPoint
        {
            get
            {
                return sumPoint;
            }

            set
            {
                sumPoint = value;
            }
        }

        public string SumString
        {
            get
            {
                return sumString;
            }

            set
            {
                sumString = value;
            }
        }

        public Font DrawFont
        {
            get
            {
                return drawFont;
            }

            set
            {
                drawFont = value;
            }
        }

        [Browsable(false)]
        public new bool DesignMode
        {
            get
            {
                var form = FindForm();
                var parent = Parent;

                if (form != null)
                    return form.Site != null && form.Site.DesignMode;
                if (parent != null)
                    return parent.Site != null && parent.Site.DesignMode;
                return Site != null && Site.DesignMode;
            }
        }

        public KeyValuePair<PointF, string>[] XLabels { get; set; }

        [DisplayName("HMax"), DefaultValue(100f)]
        public float HorizontalMax { get; set; }

        [DisplayName("HMin"), DefaultValue(0f)]
        public float HorizontalMin { get; set; }

        private float HorizontalRange
        {
            get { return HorizontalMax - HorizontalMin; }
        }

        [DisplayName("VMax"), DefaultValue(100f)]
        public float VerticalMax { get; set; }

        [DisplayName("VMin"), DefaultValue(0f)]
        public float VerticalMin { get; set; }

        private float VerticalRange
        {
            get { return VerticalMax - VerticalMin; }
        }
        #endregion

        #region Basic functions
        protected static float Invert(float value)
        {
            return -value;
        }
        #endregion

        #region Overrides

        protected override void OnPaint(PaintEventArgs e)
        {
            if (e != null)
            {
                if (DesignMode)
                {
                    base.OnPaint(e);
                    return;
                }
                using (Image image = new Bitmap(Width, Height))
                using (Graphics graphics = Graphics.FromImage(image))
                {
                    Control parent = this.Parent;
                    Color backColor = this.BackColor;
                    for (; parent != null && Color.Transparent == backColor; backColor = parent.BackColor, parent = parent.Parent)
                        ;
                    using (SolidBrush bgBrush = new SolidBrush(backColor))
                        graphics.FillRectangle(bgBrush, 0, 0, Width, Height);

                    graphics.TranslateTransform(0.0F, Height);

                    realHeight = Height - coordinateOffsetTop - offset;
                    DrawCoordinateSystem(graphics);

                    if (Height > canvasMinHeight && Width > canvasMinWidth)
                    {
                        if (Paths != null)
                        {
                            var ordered = paths.OrderBy(item => item.ZOrder);
                            foreach (var path in ordered)
                            {
                                FillPolygon(graphics, path);
                            }
                            foreach (var path in ordered)
                            {
                                DrawPath(graphics, path);
                            }
                        }
                    }
                    e.Graphics.DrawImage(image, 0, 0);
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // only draw background in designmode (clear background)
            if (DesignMode)
                base.OnPaintBackground(e);
        }
        #endregion

        #region Drawing Methods
        /// <summary>
        /// Will draw vertical lines as separation for each point
        /// that do not have, to delimitate as in a regular graphic field..
        /// </summary>
        /// <param name="graphics">Graphics to be placed at.</param>
        /// <param name="p">Path to make extra line.</param>
        protected void DrawVerticalLines(Graphics graphics, Path p)
        {
            SmoothingMode currentSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.Default;
            using (Pen myPen = new Pen(p.ColorVerticalLines, 1))
            {
                try
                {
                    float topOffsetPercent = ((OffsetTop - CapsDiameter) / (Height - CoordinateOffset - TotalOffsetTop)) * 100.0F;
                    foreach (var item in p.Points.Skip(p.FirstVerticalLine ? 0 : 1))
                    {
                        myPen.DashStyle = DashStyle.DashDotDot;
                        var bottom = p.IsPointsRelative ? Relative(new PointF(item.X, 0)) : new PointF(item.X, Invert(CoordinateOffset));
                        var top = p.IsPointsRelative ? Relative(new PointF(item.X, 100 + topOffsetPercent)) : new PointF(item.X, Invert(Height - CoordinateOffset));
                        graphics.DrawLine(myPen, bottom, top);
                    }
                }
                catch { }
            }
            graphics.SmoothingMode = currentSmoothingMode;
        }

        /// <summary>
        /// Will draw an infinite symbol in the last points of the list.
        /// <example> ∞.</example>
        /// </summary>
        /// <param name="g">Graphics to draw at.</param>
        /// <param name="p">Path we're working on.</param>
        protected void DrawInfiniteSymbol(Graphics g, Path p)
        {
            // We want to move the symbol to the last point in the path.
            if (p != null && p.Points != null && p.Points.Count != 0)
            {
                var coord = (p.IsPointsRelative) ? Relative(p.Points.Last()) : new PointF(p.Points.Last().X, Invert(p.Points.Last().Y));
                PointF center = new PointF(coord.X + 1.0F, coord.Y - 11.0F);
                g.DrawString("∞", drawFontInfinite, drawBrush, center);
            }
        }

        /// <summary>
        /// Method that draws the point with the text on top of it.
        /// </summary>
        /// <param name="g">Graphics to be drawed in.</param>
        /// <param name="p">Current Path we're working on.</param>
        protected void DrawPointsWithInformation(Graphics g, Path p)
        {
            Font currentFont = p.Font != null ? p.Font : DrawFont;
            foreach (var item in p.PointsWithInformationFormated.Values)
            {
                var point = p.IsPointsRelative ? Relative(item.Key.Key) : new PointF(item.Key.Key.X, Invert(item.Key.Key.Y));
                point.X += item.Key.Value.X;
                point.Y += item.Key.Value.Y;
                var text = item.Value.Key;
                if (p.InformationInverted)
                {
                    SolidBrush brush = new SolidBrush(Color.FromArgb(255 - p.Color.R, 255 - p.Color.G, 255 - p.Color.B));
                    SizeF size = g.MeasureString(text, currentFont);
                    StringFormat format = item.Value.Value;
                    float x = point.X;
                    float y = point.Y;
                    switch (format.Alignment)
                    {
                        case StringAlignment.Center:
                            x -= size.Width / 2.0f;
                            goto case StringAlignment.Near;
                        case StringAlignment.Far:
                            x -= size.Width;
                            goto case StringAlignment.Near;
                        case StringAlignment.Near:
                            switch (format.LineAlignment)
                            {
                                case StringAlignment.Center:
                                    y -= size.Height / 2.0f;
                                    goto case StringAlignment.Near;
                                case StringAlignment.Far:
                                    y -= size.Height;
                                    goto case StringAlignment.Near;

                                case StringAlignment.Near:
                                    var rect = new RectangleF(new PointF(x, y), size);
                                    using (SolidBrush background = new SolidBrush(p.Color))
                                        g.FillRectangle(background, rect);
                                    g.DrawString(text, currentFont, brush, point, item.Value.Value);
                                    brush.Dispose();
                                    continue;
                                default:
                                    throw new ArgumentOutOfRangeException("format.Alignment");
                            }
                        default:
                            throw new ArgumentOutOfRangeException("format.Alignment");
                    }
                }
                g.DrawString(text, currentFont, drawBrush, point, item.Value.Value);
            }
        }

        /// <summary>
        /// Will draw the path in the current panel's graphics..
        /// </summary>
        /// <param name="graphics">Graphics for this Path to be drawed in.</param>
        /// <param name="p">Path to be drawed with its styles.</param>
        protected void DrawPath(Graphics graphics, Path p)
        {
            SmoothingMode currentSmoothingMode = graphics.SmoothingMode;
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (p.Points != null && p.Points.Count > 1)
            {
                Region oldClip = graphics.Clip;
                var convBottomRight = Relative(new PointF(100, 100));
                convBottomRight.X -= Relative(new PointF(0, 0)).X;
                convBottomRight.Y -= Relative(new PointF(0, 0)).Y + OffsetTop;

                // clip the drawing to the area of the coordinate system

                using (Region clip = new Region(
                    new RectangleF(Relative(new PointF(0, 0)),
                    new SizeF(convBottomRight.X, convBottomRight.Y))))
                    graphics.Clip = clip;

                DrawLines(graphics, p);// connecting lines
                //If user wants paint the points itself.
                if (p.PaintPoints)
                {
                    //And the diameter is valid
                    if (p.DiameterPoints != 0)
                    {
                        // We will draw an ellipse on each data point..
                        DrawPoints(graphics, p);
                    }
                }
                //If user wants paint the vertical lines..
                if (p.VerticalLines)
                {
                    DrawVerticalLines(graphics, p);
                }

                graphics.Clip = oldClip;
                oldClip.Dispose();
                // if this is an infinite graph requirement and canvas requires to paint infinite symbol
                if (infinite && p.InfiniteSymbol)
                {
                    DrawInfiniteSymbol(graphics, p);
                }
            }
            if (p.PointsWithInformation != null)
                DrawPointsWithInformation(graphics, p);
            if (p.PointsWithInformationDeluxe != null && p.PointsWithInformationDeluxe.Count > 1)
                DrawLinesWithInformationDeluxe(graphics, p);
            // icon painting in a list of points and offset (in relative points)
            if (p.ListOfIconsAtPoints != null)
                DrawIcons(graphics, p);
            graphics.SmoothingMode = currentSmoothingMode;
        }

        /// <summary>
        /// Fills a area defined by a graphics path with a linearshading.
        /// </summary>
        /// <param name="g">Graphics to be filled in.</param>
        /// <param name="path">Path that will be filled.</param>
        protected void FillPolygon(Graphics g, Path path)
        {
            if (path.FillPolygon)
            {
                try
                {
                    var points = path.Points.ConvertAll(item => (path.IsPointsRelative) ? Relative(item) : new PointF(item.X, -item.Y)).ToArray();
                    if (!path.VerticalShading)
                    {
                        using (LinearGradientBrush br = new LinearGradientBrush(points.First(), points.Last(), path.FillColor2, path.FillColor1))
                        {
                            ColorBlend blend = new ColorBlend();
                            var orderedLocations = path.Points.ToList();
                            orderedLocations.Sort((p1, p2) => p1.X.CompareTo(p2.X));
                            blend.Colors = orderedLocations.ConvertAll(item =>
                                 {
                                     double cursor = (path.IsPointsRelative) ? item.Y / 100.0 : Math.Max((item.Y - CoordinateOffset) / realHeight, 0);
                                     return Color.FromArgb(path.FillColor1.A,
                                     Convert.ToInt16(Math.Min(255, (path.FillColor1.R * cursor) + (path.FillColor2.R * (1 - cursor)))),
                                     Convert.ToInt16(Math.Min(255, (path.FillColor1.G * cursor) + (path.FillColor2.G * (1 - cursor)))),
                                     Convert.ToInt16(Math.Min(255, (path.FillColor1.B * cursor) + (path.FillColor2.B * (1 - cursor)))));
                                 }).ToArray();
                            float x = orderedLocations.First().X;
                            // turn into a value between 0...100
                            float width = orderedLocations.Last().X - x;
                            blend.Positions = orderedLocations.ConvertAll(item => (item.X - x) / (width / 100.0F) / 100.0F).ToArray();
                            br.InterpolationColors = blend;
                            GraphicsPath fillPath = new GraphicsPath();
                            //translate the points again to fit into the new cooridnate system
                            points = points.ToList().ConvertAll(item => new PointF(item.X + path.FixedOffset.X, item.Y - path.FixedOffset.Y)).ToArray();
                            fillPath.AddLines(points);
                            fillPath.CloseFigure();
                            g.FillPath(br, fillPath);
                            fillPath.Dispose();
                        }
                    }
                    else
                    {
                        var orderedLocations = path.Points.ToList();
                        orderedLocations.Sort((p1, p2) => p1.Y.CompareTo(p2.Y));
                        double cursor1 = (path.IsPointsRelative) ? ((orderedLocations.Last().Y) / 100.0) : Math.Max((orderedLocations.Last().Y - CoordinateOffset) / realHeight, 0);
                        orderedLocations = points.ToList();
                        orderedLocations.Sort((p1, p2) => p1.Y.CompareTo(p2.Y));
                        Color topColor = Color.FromArgb(path.FillColor1.A,
                                                             Convert.ToInt16(Math.Min(255, (path.FillColor1.R * cursor1) + (path.FillColor2.R * (1 - cursor1)))),
                                                             Convert.ToInt16(Math.Min(255, (path.FillColor1.G * cursor1) + (path.FillColor2.G * (1 - cursor1)))),
                                                             Convert.ToInt16(Math.Min(255, (path.FillColor1.B * cursor1) + (path.FillColor2.B * (1 - cursor1)))));
                        PointF start = orderedLocations.First();
                        PointF end = orderedLocations.First();
                        float endX = end.X;
                        end = orderedLocations.Last();
                        using (LinearGradientBrush br = new LinearGradientBrush(start, new PointF(endX, end.Y), topColor, path.FillColor2))
                        {
                            GraphicsPath fillPath = new GraphicsPath();
                            points = points.ToList().ConvertAll(item => new PointF(item.X + path.FixedOffset.X, item.Y - path.FixedOffset.Y)
                            ).ToArray();
                            fillPath.AddLines(points.ToArray());
                            fillPath.CloseFigure();
                            g.FillPath(br, fillPath);
                            fillPath.Dispose();
                        }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Drawer of the coordinate system.
        /// </summary>
        /// <param name="g">Graphics to be drawn in.</param>
        protected void DrawCoordinateSystem(Graphics g)
        {
            SmoothingMode currentSmoothingMode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush drawBrush = new SolidBrush(Color.Black))
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                using (Pen myPen = new Pen(ColorCoordinateSystem, CoordinateSystemDiameter))
                {
                    // X axis unities
                    if (XLabels != null)
                    {
                        foreach (var item in XLabels)
                        {
                            g.DrawString(item.Value, drawFont, Brushes.Black, item.Key, format);
                        }
                        if (!infinite && PointF.Empty != sumPoint && sumString != string.Empty)
                        {
                            using (StringFormat sumFormat = new StringFormat())
                            {
                                sumFormat.Alignment = StringAlignment.Near;
                                if (sumSign)
                                {
                                    using (Font greek = new Font("Symbol", 8))
                                    {
                                        string sigma = "S";
                                        g.DrawString(sigma, greek, Brushes.Black, sumPoint, sumFormat);
                                        PointF sumTextPoint = new PointF() { X = sumPoint.X + g.MeasureString(sigma, greek).Width, Y = sumPoint.Y };
                                        sumFormat.Alignment = StringAlignment.Near;
                                        g.DrawString(sumString, drawFont, Brushes.Black, sumTextPoint, sumFormat);
                                    }
                                }
                                else
                                {
                                    g.DrawString(sumString, drawFont, Brushes.Black, sumPoint, sumFormat);
                                }
                            }
                        }
                    }
                    using (GraphicsPath pathArrows = new GraphicsPath())
                    {
                        // Arrow caps of the axes
                        pathArrows.AddLines(new PointF[] { new PointF(Invert(CapsDiameter) / 2, Invert(CapsDiameter)),
                            new PointF(0F, 0F),
                            new PointF(CapsDiameter / 2, Invert(CapsDiameter)) });
                        CustomLineCap lineArrow = new CustomLineCap(null, pathArrows);
                        myPen.CustomEndCap = lineArrow;
                        g.DrawLine(myPen, new PointF(CoordinateOffset, Invert(CoordinateOffset)), new PointF(CoordinateOffset, Invert(Height - CoordinateOffsetTop)));
                        g.DrawLine(myPen, new PointF(CoordinateOffset, Invert(CoordinateOffset)), new PointF(Width - CoordinateOffsetRight, Invert(CoordinateOffset)));
                        lineArrow.Dispose();
                    }
                    //X axis label
                    PointF pos = new PointF(((Width - CoordinateOffset - CoordinateOffsetRight) / 2) + CoordinateOffset, (Invert(CoordinateOffset)) + offsetLabelAxisX);
                    g.DrawString(labelAxisX, drawFont, drawBrush, pos, format);
                    //YAxis label

                    pos.X = ((Height - CoordinateOffset - CoordinateOffset) / 2) + CoordinateOffset;
                    pos.Y = CoordinateOffset - offsetLabelAxisY;
                    float degs = -90;
                    g.RotateTransform(degs);
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Far;
                    g.DrawString(labelAxisY, drawFont, drawBrush, pos, format);
                    g.RotateTransform(-degs);
                }
                g.SmoothingMode = currentSmoothingMode;
            }
        }

        #endregion

        #region Draw internal functions
        /// <summary>
        /// Will transform a relative point with respect to the current resized
        /// control coordinate system, instead of the graphics path and its own coordinate
        /// system..
        /// This graphic path coordinate system is relative but is not PointF.Empty in
        /// the bottom-left corner.
        /// </summary>
        /// <param name="p">Relative G.Path coordinate x in [0,100][0,100]</param>
        /// <returns>Correspondant point in resized graphycs path</returns>
        protected PointF Relative(PointF p)
        {
            return new PointF((p.X / 100.0F) * (Width - CoordinateOffset - TotalOffsetRight) + CoordinateOffset, Invert((p.Y / 100.0F) * (Height - CoordinateOffset - TotalOffsetTop) + CoordinateOffset));
        }

        protected string UniquePathName()
        {
            int number = 0;
            while (paths.Find(item => item.Name == "Path_" + number) != null)
                number++;
            return "Path_" + number;
        }
        #endregion

        #region Draw lines part
        /// <summary>
        /// Will draw the lines that compound the path..
        /// </summary>
        private void DrawLines(Graphics graphics, Path p)
        {
            using (Pen myPen = new Pen(p.Color, p.Diameter))
            {
                myPen.DashStyle = p.Style;
                try
                {
                    var relatives = p.Points.ConvertAll(item =>
                                              {
                                                  var newpoint = (p.IsPointsRelative) ? Relative(item) : new PointF(item.X, -item.Y);
                                                  newpoint = new PointF(newpoint.X + p.FixedOffset.X, newpoint.Y - p.FixedOffset.Y);
                                                  return newpoint;
                                              }).ToArray();
                    graphics.DrawLines(myPen, relatives);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Method to draw the strings across each point with a .Information
        /// and the lines.
        /// </summary>
        /// <param name="graphics">Graphics to be drawn in.</param>
        /// <param name="p">Path we're working on.</param>
        private void DrawLinesWithInformationDeluxe(Graphics graphics, Path p)
        {
            using (Pen myPen = new Pen(p.Color, p.Diameter))
            {
                for (int i = 0; i < p.PointsWithInformationDeluxe.Count - 1; i++)
                {
                    graphics.DrawLine(myPen, p.PointsWithInformationDeluxe[i].Key.X, -p.PointsWithInformationDeluxe[i].Key.Y, p.PointsWithInformationDeluxe[i + 1].Key.X, -p.PointsWithInformationDeluxe[i + 1].Key.Y);
                }
            }
            Font currentFont = (p.Font != null) ? p.Font : drawFont;
            foreach (var item in p.PointsWithInformationDeluxe)
            {
                if (item.Value != null)
                {
                    using (StringFormat stringFormat = new StringFormat())
                    {
                        stringFormat.Alignment = item.Value.Informationformat.Alignment;
                        stringFormat.LineAlignment = item.Value.Informationformat.LineAlignment;

                        if (item.Value.InformationPoint.X != 0 || item.Value.InformationPoint.Y != 0)
                        {
                            PointF coordinatesOfString = item.Value.InformationPoint;
                            coordinatesOfString.Y = -item.Value.InformationPoint.Y;
                            var text = item.Value.Information;
                            graphics.DrawString(text, currentFont, drawBrush, coordinatesOfString, stringFormat);
                        }
                        else
                        {
                            PointF coordinatesOfString = item.Key;
                            coordinatesOfString.Y = -item.Key.Y;
                            var text = item.Value.Information;
                            graphics.DrawString(text, currentFont, drawBrush, coordinatesOfString, stringFormat);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Will draw points for each single point in this path.
        /// Uses the p.Color color, diameter and array to adjust the final result
        /// of the Path to its coordinate system.
        /// </summary>
        private void DrawPoints(Graphics graphics, Path p)
        {
            using (Pen myPen = new Pen(p.ColorPoints, p.Diameter))
            {
                try
                {
                    Rectangle myRectangle = new Rectangle();
                    myRectangle.Height = p.DiameterPoints;
                    myRectangle.Width = p.DiameterPoints;
                    foreach (var point in p.Points.Take(infinite ? p.Points.Count - 1 : p.Points.Count))
                    {
                        PointF converted = (p.IsPointsRelative) ? Relative(point) : new PointF(point.X, Invert(point.Y));
                        myRectangle.X = Convert.ToInt16(converted.X) - p.DiameterPoints / 2;
                        myRectangle.Y = Convert.ToInt16(converted.Y) - p.DiameterPoints / 2;
                        graphics.DrawEllipse(myPen, myRectangle);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Draws icons at last step of the paint method..
        /// </summary>
        /// <param name="graphics">Graphics to draw at..</param>
        /// <param name="p">Current Path to be fixed..</param>
        private void DrawIcons(Graphics graphics, Path p)
        {
            try
            {
                foreach (var icon in p.ListOfIconsAtPointsWithOffset)
                {
                    Rectangle myRectangle = new Rectangle();
                    if (p.IsPointsRelative)
                    {
                        PointF converted = Relative(icon.Value.Key.Location);
                        myRectangle.X = Convert.ToInt16(converted.X + icon.Value.Value.X);
                        myRectangle.Y = Convert.ToInt16(converted.Y - icon.Value.Value.Y);
                    }
                    else
                    {
                        myRectangle.X = Convert.ToInt16(icon.Value.Key.X + icon.Value.Value.X);
                        myRectangle.Y = Convert.ToInt16(icon.Value.Key.Y - icon.Value.Value.Y);
                    }
                    myRectangle.Width = Convert.ToInt16(icon.Value.Key.Width);
                    myRectangle.Height = Convert.ToInt16(icon.Value.Key.Height);
                    graphics.DrawIcon(icon.Key, myRectangle);
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Disposing of this usercontrol.
        /// </summary>
        /// <param name="disposing">Indicates external disposal..</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                drawBrush.Dispose();
                drawFontInfinite.Dispose();
                drawFont.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Panel Initializer
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Panel
            // 
            this.BackColor = Color.Transparent;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "Panel";
            this.Size = new System.Drawing.Size(456, 285);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
