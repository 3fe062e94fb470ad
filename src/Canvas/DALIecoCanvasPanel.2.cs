using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Canvas
{
    public class DALIecoCanvasPanel : CanvasPanel
    {
        #region Constants

        /// <summary>
        /// Fixed points name for identifier for user defined points, which points should never be changed by the canvas control
        /// </summary>
        public const string FixedName = "Fixed";

        #endregion

        #region Fields

        /// <summary>
        /// Field for the Required Designer Initialization
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// Default constructor for the user defined panel
        /// </summary>
        public DALIecoCanvasPanel()
        {
            //default points to nothing and not editable
            this[FixedName] = new Path(null, FixedName, false, new PointF());
            // Set after the path is stored, because the indexer looks it up again by name.
            this[FixedName].IsPointsRelative = true;
        }

        /// <summary>
        /// Offset to the right edge of the panel
        /// </summary>
        public override float OffsetRight
        {
            get
            {
                // Reads and writes the base class's CoordinateOffsetRight, so this property and
                // CoordinateOffsetRight are swapped relative to the base class.
                return base.CoordinateOffsetRight;
            }
            set
            {
                // Assigning the current value leaves the base property untouched.
                if (!value.Equals(this.OffsetRight))
                    base.CoordinateOffsetRight = value;
            }
        }

        /// <summary>
        /// Offset to the left edge of the panel for the x coordinate system
        /// Normal offeset for drawn objecs is allways to the bottom left edge
        /// </summary>
        public override float CoordinateOffsetRight
        {
            get
            {
                // Reads and writes the base class's OffsetRight, the other half of the swap with
                // OffsetRight.
                return base.OffsetRight;
            }
            set
            {
                if (!value.Equals(this.CoordinateOffsetRight))
                    base.OffsetRight = value;
            }
        }

        /// <summary>
        /// Offset to the top of the panel for the y coordinate system
        /// Normal offset to the not editable coordinate system is allways to the bottom left edge of the panel
        /// </summary>
        public override float CoordinateOffsetTop
        {
            get
            {
                return base.CoordinateOffsetTop;
            }
            set
            {
                if (!value.Equals(this.CoordinateOffsetTop))
                    base.CoordinateOffsetTop = value;
            }
        }

        public override float OffsetTop
        {
            get
            {
                return base.OffsetTop;
            }
            set
            {
                if (!value.Equals(this.OffsetTop))
                    base.OffsetTop = value;
            }
        }

        /// <summary>
        /// Points must be given in pixel, points are given in SI units
        /// </summary>
        public Dictionary<string, KeyValuePair<KeyValuePair<PointF, PointF>, KeyValuePair<string, StringFormat>>> PointsWithInformation
        {
            get
            {
                // Stored on the Fixed path created in the constructor.
                return this[FixedName].PointsWithInformationFormated;
            }
            set
            {
                this[FixedName].PointsWithInformationFormated = value;
            }
        }

        /// <summary>
        /// List of icons at specific position, points must be given in pixel, points are given in SI units
        /// </summary>
        public List<KeyValuePair<Icon, KeyValuePair<RectangleF, PointF>>> ListOfIconsAtPoints
        {
            get
            {
                return this[FixedName].ListOfIconsAtPointsWithOffset;
            }
            set
            {
                this[FixedName].ListOfIconsAtPointsWithOffset = value;
            }
        }

        //indexer for named paths
        public Path this[string name]
        {
            get
            {
                // Returns null when no path has this name.
                return Paths.Find(item => item.Name == name);
            }
            set
            {
                // Any path with the same name is removed first, so each name appears at most once
                // and a replaced path moves to the end of the list.
                if (this[name] != null)
                    Paths.Remove(this[name]);
                Paths.Add(value);
            }
        }

        /// <summary>
        /// Override to call own drawing routines
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (e != null)
            {
                if (this.DesignMode)
                {
                    //draw default control if we are in design mode
                    base.OnPaint(e);
                }
                else
                {
                    // Everything is drawn into a bitmap first and copied to the control in one
                    // step.
                    using (Image bitmap = new Bitmap(this.Width, this.Height))
                    {
                        Graphics g = Graphics.FromImage(bitmap);

                        /*the backgroundcolor of the canvas has to be set to the backgroundcolor of the panel
                        even if the background color is set to transparent the background is rendered normal panel color
                        this comes to the fact that the background is not set to transparent but to the own parent color */
                        Control p = this.Parent;
                        Color c = this.BackColor;
                        // Walks up the parents while the colour is transparent. For example, a
                        // transparent panel inside a transparent group inside a white form is
                        // filled white. If every ancestor is transparent, the fill stays
                        // transparent.
                        while (p != null && Color.Transparent == c)
                        {
                            c = p.BackColor;
                            p = p.Parent;
                        }
                        using (SolidBrush brush = new SolidBrush(c))
                            g.FillRectangle(brush, 0, 0, this.Width, this.Height);

                        //set coordinate system
                        g.TranslateTransform(0, Height);

                        // For example, a Height of 285, an OffsetTop of 20 and an Offset of 30
                        // give a RealHeight of 235.
                        this.RealHeight = (this.Height - this.OffsetTop - this.Offset);

                        //call DrawCoordinateSystem method to draw coordinate system
                        DrawCoordinateSystem(g);

                        // Below the minimum size only the coordinate system is drawn.
                        if (this.Height > CanvasMinHeight && this.Width > CanvasMinWidth && Paths != null)
                        {
                            // All fills are drawn before any outline, so no fill covers an outline
                            // of a lower path. OrderBy is stable, so paths with equal ZOrder keep
                            // their list order.
                            foreach (Path item in Paths.OrderBy((item => item.ZOrder)))
                                FillPolygon(g, item);
                            foreach (Path item in Paths.OrderBy((item => item.ZOrder)))
                                DrawPath(g, item);
                        }

                        //draw stuff directly on control
                        e.Graphics.DrawImage(bitmap, 0, 0);
                    }
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            this.BackColor = System.Drawing.Color.Transparent;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Name = "Panel";
            this.Size = new System.Drawing.Size(456, 285);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
