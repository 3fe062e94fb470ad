namespace Canvas
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Windows.Forms;

    public partial class CanvasPanel : Panel
    {
		#region Path Nested Class

		/// <summary>
		/// A path is a container that will be included in a list of paths, it contains geometrical
		/// information and functional information.
		/// The ZOrder will dictate, what can be in front of the others.
		///	Lets say you have an lower and an upper line, lower is at 0, upper at 1
		///	the area surrounded by both lines (if shading is on) only covers the difference of the lines.
		///	thus the lower graph will receive all color for its area aswell.
		///	so whats receiving the priority? ZOrder of the lower line shouldnt be 0, but e.g. 2, to be in front.
		///	thus when having lines have the same ZOrder, the first in the Path list will be obligated to comply with shading.
		///
		/// Text can be added to be drawn at a point according to the point coordinates
		/// through PointsWithInformation, e.g. the text "(10,10)" at point (10,10).
		///
		/// An Icon can be drawn at each relative x% and y% through ListOfIconsAtPoints.
		///
		///	Internal attributes
		///
		///	Points: stands for the main layer lines and points.
		///	Color: Color of the lines.
		///	Font: Font for strings (char chain shown in points).
		///	Style: The style of the lines (dot,solid,dash,...).
		///	Diameter: Diameter of the lines or border diameter for points inserted.
		///	PaintPoints: whether to paint the points.
		///	ColorPoints: color of the points.
		///	DiameterPoints: the diameter of the points.
		///	
		///	InformationInverted: whether strings are drawn inverted on a background of the path color.
		///	Information: the string Information attribute, the string itself.
		///	InformationPoint: the point where the text will be drawn (x%y% from figure container)
		///	VerticalLines: whether to create vertical lines or not..	
		///	ColorVerticalLines: the color of this vertical lines..
		///	FirstVerticalLine: whether to create a line at the beginning of the axe.
		///	InfiniteSymbol: whether to add infinite symbol at the end of this axis..
		///	VerticalShading = used if this figure will have a vertical shading like DRC curves..
		///	ListOfIconsAtPoints: A list of points where to replace images with coords relative to the control
		///	size % and absolute fixed displacements..
		///	ListOfIconsAtPointsWithOffset: A list of points where to place images..
		///	FixedOffset: Fixed offset for this path.
		///	IsPointsRelative: whether to consider this coords as coords for all figure or just for this container.
		///
		///	Name: Uniquely identify the Path.
		///	ZOrder: stands for z-order of the paths.
		///	</summary>
        [Serializable]
        public class Path
        {
            #region Nested classes

            /// <summary>
            /// This path will hold information to be depicted as tiles in the current
            /// coordinate system.
            /// </summary>
            public class InformationDeluxe
            {
                public string Information
                {
                    get;
                    set;
                }
                public StringFormat Informationformat
                {
                    get;
                    set;
                }
                /// <summary>
                /// Used unless both X and Y are zero; otherwise the text is drawn at the entry's
                /// own point. It is absolute, with Y negated so that it counts upward from the
                /// bottom edge.
                /// </summary>
                public PointF InformationPoint
                {
                    get;
                    set;
                }

            }
            #endregion

            #region Path instance variables
            /// <summary>
            /// The fill blends as FillColor1*cursor + FillColor2*(1-cursor), where cursor is Y/100
            /// for relative points. For example, Y=25 gives 25% FillColor1 and 75% FillColor2.
            /// </summary>
            private Color fillColor2 = Color.Black;

            #endregion

            #region Constructor
            public Path(List<PointF> points = null, string name = null, bool isRelative = false, PointF fixedOffset = new PointF())
            {
                // Null is accepted. Lines, markers, guides and the infinity mark need at least two
                // points.
                Points = points;
                // When true, points are percentages (0..100) of the axis area and are mapped
                // through Relative. When false, they are pixels, with Y counted upward from the
                // bottom edge.
                IsPointsRelative = isRelative;
                FixedOffset = fixedOffset;
                Name = name;
            }
            #endregion

            #region Properties

            /// <summary>
            /// The points of this figure :P.
            /// </summary>
            public List<PointF> Points
            {
                get;
                set;
            }

            /// <summary>
            /// Whether this points will be adjusted to the coordinates of the whole 
            /// figure or will be adjusted only to this subcontainer coordinate system.
            /// </summary>
            public bool IsPointsRelative
            {
                get;
                set;
            }

            /// <summary>
            /// Points with a string to be drawn at them..
            /// </summary>
            public List<KeyValuePair<PointF, string>> PointsWithInformation
            {
                get
                {
                    // Returns a new list each call without offsets or formats, so editing it does
                    // not change the path.
                    if (PointsWithInformationFormated != null)
                        return this.PointsWithInformationFormated.Values.ToList().ConvertAll(item => new KeyValuePair<PointF, string>(item.Key.Key, item.Value.Key));
                    return null;
                }
                set
                {
                    // Replaces the whole dictionary, discarding earlier entries along with their
                    // offsets and formats. A null value throws after the dictionary has already
                    // been replaced with an empty one.
                    this.PointsWithInformationFormated = new Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>();
                    foreach (var item in value)
                    {
                        // Each entry gets its own format: centered horizontally, with Far line
                        // alignment so the text sits above its point.
                        StringFormat center = new StringFormat();
                        center.Alignment = StringAlignment.Center;
                        center.LineAlignment = StringAlignment.Far;
                        KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>> itemToBeAdded =
                            new KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>
                                (new KeyValuePair<PointF, PointF>(item.Key, new PointF()), new KeyValuePair<string, StringFormat>(item.Value, center));
                        PointsWithInformationFormated.Add(UniquePointName(), itemToBeAdded);
                    }
                }
            }

            /// <summary>
            /// Maps a generated key to ((anchor, pixel offset), (text, format)). The canvas adds
            /// the offset after converting the anchor.
            /// </summary>
            public Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>> PointsWithInformationFormated { get; set; }
            /// <summary>
            /// List of points with an Information attribute that depicts a certain string..
            /// </summary>
			public List<KeyValuePair<PointF, InformationDeluxe>> PointsWithInformationDeluxe { get; set; }

			/// <summary>
			/// Stands for the color of the Lines of the path
			/// </summary>
			public Color Color
            {
                get;
                set;
            }

            /// <summary>
            /// Stands for the Font used in the information strings if any...
            /// </summary>
            public Font Font
            {
                get;
                set;
            }

            /// <summary>
            /// The dash style of the lines..
            /// </summary>
            public DashStyle Style
            {
                get;
                set;
            }

            /// <summary>
            /// This is the diameter of the path, line lines.
            /// </summary>
            public int Diameter
            {
                // Pen width for lines, marker outlines and deluxe lines.
                get;
                set;
            }

            /// <summary>
            /// The informative string that will be printed in this point..
            /// </summary>
            public string Information
            {
                get;
                set;
            }

            /// <summary>
            /// The coordinates where to locate the center of the Information drawn..
            /// </summary>
            public System.Drawing.Point InformationPoint
            {
                get;
                set;
            }

            /// <summary>
            /// This is the boolean to be checked in case you want to paint the
            /// polygon in this path..
            /// </summary>
            public bool FillPolygon
            {
                get;
                set;
            }

            /// <summary>
            /// First color for painting the polygon.
            /// </summary>
            public Color FillColor1
            {
                // Every interpolated fill color takes this color's alpha. A default FillColor1 has
                // alpha 0, so horizontal shading stays invisible until this is set.
                get;
                set;
            }

            /// <summary>
            /// Second color of the polygonal shading.
            /// </summary>
            public Color FillColor2
            {
                get { return fillColor2; }
                set { fillColor2 = value; }
            }

            /// <summary>
            /// Whether to paint points on each (x,y) coordinate of the path..
            /// </summary>
            public bool PaintPoints
            {
                get;
                set;
            }

            /// <summary>
            /// And the color..
            /// </summary>
            public Color ColorPoints
            {
                get;
                set;
            }

            /// <summary>
            /// And its diameter..
            /// </summary>
            public int DiameterPoints
            {
                // Zero suppresses markers even when PaintPoints is set. Markers are centered using
                // integer division, so an odd diameter shifts them half a pixel.
                get;
                set;
            }

            /// <summary>
            /// Vertical Lines separators between two points..
            /// </summary>
            public bool VerticalLines
            {
                get;
                set;
            }

            /// <summary>
            /// The color of those lines..
            /// </summary>
            public Color ColorVerticalLines
            {
                get;
                set;
            }

            /// <summary>
            /// Whether to paint a first vertical line...
            /// </summary>
            public bool FirstVerticalLine
            {
                // When false, the first point gets no vertical guide.
                get;
                set;
            }

            /// <summary>
            /// To put an infinity symbol at the right hand side 
            /// of the last point of this path..
            /// </summary>
            public bool InfiniteSymbol
            {
                // Drawn only when the canvas Infinite flag is also set. It is drawn after the clip
                // is restored, so it may fall outside the axis area. While Infinite is set, the
                // last point gets no marker.
                get;
                set;
            }

            /// <summary>
            /// Tells the drawer whether to shade this path vertically..
            /// </summary>
            public bool VerticalShading
            {
                // When true, the gradient runs between the highest and lowest points. When false,
                // it runs from the first to the last point, with one blended color per point
                // positioned by X.
                get;
                set;
            }

            /// <summary>
            /// Set of Icon and offset.
            /// </summary>
            public List<KeyValuePair<Icon, RectangleF>> ListOfIconsAtPoints
            {
                get
                {
                    if (ListOfIconsAtPointsWithOffset != null)
                        return ListOfIconsAtPointsWithOffset.ConvertAll(item => new KeyValuePair<Icon, RectangleF>(item.Key, item.Value.Key));
                    return null;
                }
                set
                {
                    // Resets every offset to (0,0), and a null value throws. The rectangle's
                    // location is the anchor, and its size is the drawn icon size in whole pixels.
                    ListOfIconsAtPointsWithOffset = value.ConvertAll(item =>
                                        new KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>(item.Key, new KeyValuePair<RectangleF, PointF>(item.Value, new PointF())));
                }
            }

            /// <summary>
            /// Set of Icons with a Displacement or offset relative to the Point on the
            /// graph.
            /// </summary>
            public List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>> ListOfIconsAtPointsWithOffset
            {
                get;
                set;
            }

            /// <summary>
            /// The fixed offset to displace this Path symbol.
            /// </summary>
            public PointF FixedOffset
            {
                // Applied only to the connecting lines and the filled polygon, not to point
                // markers, guides, labels or icons. X moves the figure right and Y moves it up.
                // For example, offset (5,3) moves a screen point (100,-50) to (105,-53).
                get;
                protected set;
            }

            /// <summary>
            /// Whether the information strings are drawn inverted on a background
            /// of the path color..
            /// </summary>
            public bool InformationInverted
            {
                // The text is drawn in the RGB complement of Color on a rectangle filled with
                // Color. For example, (255,200,0) gives text (0,55,255).
                get;
                set;
            }

            /// <summary>
            /// The z-order for the paths to be donde in this Canvas..
            /// </summary>
            public uint ZOrder
            {
                // All fills are drawn first in ascending ZOrder, then all lines in the same order,
                // so every line lies above every fill. Equal values keep list order, so later
                // paths are drawn over earlier ones.
                get;
                set;
            }

            /// <summary>
            /// The name of the Path..
            /// </summary>
            public string Name { get; private set; }


            #endregion

            #region Additional methods
            protected string UniquePointName()
            {
                int number = 0;
                // Probes Point_0, Point_1 and so on until a free key is found. It is called only
                // after the dictionary has been created.
                while (this.PointsWithInformationFormated.ContainsKey("Point_" + number))
                    number++;
                return "Point_" + number;
            }
            #endregion
        }
        #endregion

    }

}
