/*
 * Draws a Windows Forms canvas that creates a relative-point path named "Fixed" at construction
 * and exposes its labelled points and icon list as properties. Paths are found and replaced by
 * name through the indexer. Painting composes an off-screen bitmap in this order: ancestor
 * background, origin moved to the bottom edge, coordinate system, then every path filled and
 * afterwards outlined in ascending ZOrder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Canvas
{
public class DALIecoCanvasPanel : CanvasPanel
{
    #region Constants

    public const string FixedName = "Fixed";

    #endregion

    #region Designer generated code

    private IContainer components = null;

    #endregion

    #region Constructor

    public DALIecoCanvasPanel ()
    {
        // Created through the indexer so that it is in Paths; the point and icon properties
        // dereference this[FixedName] and need it to be present.
        this[FixedName] = new Path (null, FixedName, false, new PointF (0, 0));
        this[FixedName].IsPointsRelative = true;
    }

    #endregion

    #region Properies

    /// <summary>
    /// Backed by base CoordinateOffsetRight, while CoordinateOffsetRight below is backed by base
    /// OffsetRight; each setter forwards only a changed value.
    /// </summary>
    public override float OffsetRight
    {
        set
        {
            if (!value.Equals (OffsetRight))
            {
                base.CoordinateOffsetRight = value;
            }
        }
        get
        {
            return base.CoordinateOffsetRight;
        }
    }
    
    public override float CoordinateOffsetRight
    {
        set
        {
            if (!value.Equals (CoordinateOffsetRight))
            {
                base.OffsetRight = value;
            }
        }
        get
        {
            return base.OffsetRight;
        }
    }

    /// <summary>
    /// Like OffsetTop below, this only forwards a value that differs from the current one.
    /// </summary>
    public override float CoordinateOffsetTop
    {
        set
        {
            if (!value.Equals (CoordinateOffsetTop))
            {
                base.CoordinateOffsetTop = value;
            }
        }
        get
        {
            return base.CoordinateOffsetTop;
        }
    }

    public override float OffsetTop
    {
        set
        {
            if (!value.Equals (OffsetTop))
            {
                base.OffsetTop = value;
            }
        }
        get
        {
            return base.OffsetTop;
        }
    }

    public Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>>
    PointsWithInformation
    {
        set
        {
            this[FixedName].PointsWithInformationFormated = value;
        }
        get
        {
            return this[FixedName].PointsWithInformationFormated;
        }
    }

    public List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>> ListOfIconsAtPoints
    {
        set
        {
            this[FixedName].ListOfIconsAtPointsWithOffset = value;
        }
        get
        {
            return this[FixedName].ListOfIconsAtPointsWithOffset;
        }
    }

    /// <summary>
    /// Setting removes the path found under name, not under value.Name, then appends value at the
    /// end of Paths; getting returns the first path with that Name, or null.
    /// </summary>
    public Path this[string name]
    {
        set
        {
            if (this[name] != null)
            {
                Paths.Remove(this[name]);
            }

            Paths.Add(value);
        }
        get
        {
            return Paths.Find (item => item.Name == name);
        }
    }
    #endregion
    #region Drawing functions

    protected override void OnPaint (PaintEventArgs e)
    {
        if (e != null)
        {
            if (DesignMode == true)
            {
                base.OnPaint (e);
                return;
            }

            // Everything is drawn into a panel-sized bitmap and copied to the screen in a single
            // DrawImage call at the end.
            using (Image image = new Bitmap (Width, Height))
            using (Graphics g = Graphics.FromImage (image))
            {
                #region Draw Background
                // Climbs the parents while the colour is Transparent; if no ancestor has a colour,
                // the fill stays Transparent.
                Control c = Parent;
                Color backColour = BackColor;

                // find a non-transparent colour up the hierarchy
                while (c != null && backColour == Color.Transparent)
                {
                    backColour = c.BackColor;
                    c = c.Parent;
                }

                using (SolidBrush brush = new SolidBrush (backColour))
                {
                    g.FillRectangle (brush, 0, 0, Width, Height);
                }
                #endregion

                // Moves the origin to the bottom edge; with Height 285, drawing coordinate y = -10
                // lands on pixel row 275.
                g.TranslateTransform (0, Height);

                // Plot height after both offsets; for example, Height 285, OffsetTop 20 and Offset
                // 15 give 250.
                RealHeight = Height - OffsetTop - Offset;

                DrawCoordinateSystem (g);

                // The coordinate system is drawn at any size, but paths only when both dimensions
                // exceed the minimums.
                if (Height > CanvasMinHeight && Width > CanvasMinWidth)
                {
                    if (Paths != null)
                    {
                        // Two passes are used so that every outline is painted over every fill;
                        // the lazy query is re-evaluated for each pass.
                        var pathsOrdered = from item in Paths orderby item.ZOrder ascending select item;

                        foreach (Path currentPath in pathsOrdered)
                        {
                            FillPolygon (g, currentPath);
                        }

                        foreach (Path currentPath in pathsOrdered)
                        {
                            DrawPath (g, currentPath);
                        }
                    }
                }
                
                e.Graphics.DrawImage (image, 0, 0);
            }
        }
    }
    #endregion

    #region Designer generated code

    /// <summary>
    /// Disposes the designer container, if any, before the base panel.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose ();
        }

        base.Dispose (disposing);
    }

    private void InitializeComponent ()
    {
        SuspendLayout ();
        BackColor = Color.Transparent;
        BorderStyle = BorderStyle.FixedSingle;
        Name = "Panel";
        Size = new Size (456, 285);
        ResumeLayout (false);

    }

    #endregion
}
}
