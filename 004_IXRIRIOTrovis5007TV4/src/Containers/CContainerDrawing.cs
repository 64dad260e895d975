using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using IXRIRIO.StandardTrovis5007_TV4.Containers;

namespace IXRIRIO.Trovis5007_TV4.Containers
{
    /// <summary>
    /// A vector sketch of a container: shell and ends, the characteristic's grid points, the MCN,
    /// the permissible height (red), the filling limit (orange) and the active limits with their
    /// texts. Drawing units are metres with the level upwards; the sketch is scaled when shown.
    /// </summary>
    public class CContainerDrawing
    {
        /// <summary>
        /// pixels per device independent pixel of the owner window, for the texts
        /// </summary>
        private readonly double m_pixelsPerDip;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="a_owner">window the drawing is shown for (its DPI), or null</param>
        public CContainerDrawing(Window a_owner)
        {
            m_pixelsPerDip = a_owner != null ? VisualTreeHelper.GetDpi(a_owner).PixelsPerDip : 1.0;
            characteristic = new List<Point>();
        }

        /// <summary>
        /// Compact style for the overview: smaller texts.
        /// </summary>
        public bool isOverview { get; set; }

        /// <summary>
        /// Marks the last grid point as MCN (the 100 % point).
        /// </summary>
        public bool bMCN { get; set; }

        /// <summary>
        /// Orientation.
        /// </summary>
        public EContainerType type { get; set; }

        /// <summary>
        /// Shape of the ends.
        /// </summary>
        public EBottomShape bottom { get; set; }

        /// <summary>
        /// Diameter in m.
        /// </summary>
        public double D { get; set; }

        /// <summary>
        /// Length of the shell in m.
        /// </summary>
        public double L { get; set; }

        /// <summary>
        /// Permissible height in m.
        /// </summary>
        public double Hmark { get; set; }

        /// <summary>
        /// Half apex angle of conical ends in degrees.
        /// </summary>
        public double angle { get; set; }

        /// <summary>
        /// Crown radius of dished ends in m.
        /// </summary>
        public double radius { get; set; }

        /// <summary>
        /// Level of the filling limit in m.
        /// </summary>
        public double fillingLimit { get; set; }

        /// <summary>
        /// Whether limit 1 is drawn.
        /// </summary>
        public bool isLimit1Active { get; set; }

        /// <summary>
        /// Level of limit 1 in m.
        /// </summary>
        public double limit1 { get; set; }

        /// <summary>
        /// Text of limit 1.
        /// </summary>
        public string textLimit1 { get; set; }

        /// <summary>
        /// Whether limit 2 is drawn.
        /// </summary>
        public bool isLimit2Active { get; set; }

        /// <summary>
        /// Level of limit 2 in m.
        /// </summary>
        public double limit2 { get; set; }

        /// <summary>
        /// Text of limit 2.
        /// </summary>
        public string textLimit2 { get; set; }

        /// <summary>
        /// Number of grid points drawn.
        /// </summary>
        public int gridPoints { get; set; }

        /// <summary>
        /// The grid points: X the level in m, Y the volume in m³.
        /// </summary>
        public List<Point> characteristic { get; set; }

        /// <summary>
        /// Draws the container with its marks.
        /// </summary>
        public Drawing createTankDrawing()
        {
            double l_radius = D / 2;
            double l_depth = getEndDepth(l_radius);
            bool l_bLying = type == EContainerType.Horizontal;
            double l_width = l_bLying ? L + 2 * l_depth : D;
            double l_textSize = Math.Max(l_width, l_bLying ? D : L + 2 * l_depth) / (isOverview ? 30 : 20);

            DrawingGroup l_group = new DrawingGroup();
            l_group.Children.Add(new GeometryDrawing(Brushes.AliceBlue, new Pen(Brushes.Black, l_textSize / 4), createOutline(l_radius, l_depth, l_bLying)));
            for (int i = 0; i < gridPoints && i < characteristic.Count; i++)
            {
                l_group.Children.Add(new GeometryDrawing(Brushes.SteelBlue, null, new EllipseGeometry(new Point(0, -characteristic[i].X), l_textSize / 4, l_textSize / 4)));
            }
            if (bMCN && characteristic.Count > 0)
            {
                addLevelLine(l_group, characteristic[characteristic.Count - 1].X, "MCN", Brushes.SteelBlue, l_width, l_textSize, false);
            }
            addLevelLine(l_group, Hmark, null, Brushes.Red, l_width, l_textSize, true);
            addLevelLine(l_group, fillingLimit, null, Brushes.Orange, l_width, l_textSize, true);
            if (isLimit1Active)
            {
                addLevelLine(l_group, limit1, textLimit1, Brushes.DarkGreen, l_width, l_textSize, false);
            }
            if (isLimit2Active)
            {
                addLevelLine(l_group, limit2, textLimit2, Brushes.DarkGreen, l_width, l_textSize, false);
            }
            l_group.Freeze();
            return l_group;
        }

        /// <summary>
        /// Depth of an end from the shell to its vertex.
        /// </summary>
        private double getEndDepth(double a_radius)
        {
            switch (bottom)
            {
                case EBottomShape.Dished:
                    return radius > a_radius ? radius - Math.Sqrt(radius * radius - a_radius * a_radius) : a_radius;
                case EBottomShape.Elliptical:
                    return a_radius / 2;
                case EBottomShape.Conical:
                    return a_radius / Math.Tan(angle * Math.PI / 180);
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The outline, clockwise on screen: upright from the bottom left joint up, over the top
        /// end, down and back under the bottom end; lying from the bottom left joint around the
        /// left end, along the top, around the right end and back.
        /// </summary>
        private Geometry createOutline(double a_radius, double a_depth, bool a_bLying)
        {
            PathFigure l_figure = new PathFigure { IsClosed = true };
            if (a_bLying)
            {
                l_figure.StartPoint = new Point(a_depth, 0);
                addEnd(l_figure, new Point(a_depth, -D), new Point(0, -a_radius), new Size(a_depth, a_radius));
                l_figure.Segments.Add(new LineSegment(new Point(a_depth + L, -D), true));
                addEnd(l_figure, new Point(a_depth + L, 0), new Point(2 * a_depth + L, -a_radius), new Size(a_depth, a_radius));
            }
            else
            {
                l_figure.StartPoint = new Point(0, -a_depth);
                l_figure.Segments.Add(new LineSegment(new Point(0, -a_depth - L), true));
                addEnd(l_figure, new Point(D, -a_depth - L), new Point(a_radius, -2 * a_depth - L), new Size(a_radius, a_depth));
                l_figure.Segments.Add(new LineSegment(new Point(D, -a_depth), true));
                addEnd(l_figure, new Point(0, -a_depth), new Point(a_radius, 0), new Size(a_radius, a_depth));
            }
            PathGeometry l_geometry = new PathGeometry();
            l_geometry.Figures.Add(l_figure);
            return l_geometry;
        }

        /// <summary>
        /// Adds an end to the figure, from its current point to a_end: a line for a flat end, two
        /// lines over the vertex for a conical end, the crown arc of a dished end or the half
        /// ellipse (radii a_ellipse) of an elliptical end.
        /// </summary>
        private void addEnd(PathFigure a_figure, Point a_end, Point a_vertex, Size a_ellipse)
        {
            switch (bottom)
            {
                case EBottomShape.Conical:
                    a_figure.Segments.Add(new LineSegment(a_vertex, true));
                    a_figure.Segments.Add(new LineSegment(a_end, true));
                    break;
                case EBottomShape.Dished:
                    double l_radius = Math.Max(radius, D / 2);
                    a_figure.Segments.Add(new ArcSegment(a_end, new Size(l_radius, l_radius), 0, false, SweepDirection.Clockwise, true));
                    break;
                case EBottomShape.Elliptical:
                    a_figure.Segments.Add(new ArcSegment(a_end, a_ellipse, 0, false, SweepDirection.Clockwise, true));
                    break;
                default:
                    a_figure.Segments.Add(new LineSegment(a_end, true));
                    break;
            }
        }

        /// <summary>
        /// Draws a horizontal line across the container at a level, with an optional text to its right.
        /// </summary>
        private void addLevelLine(DrawingGroup a_group, double a_level, string a_strText, Brush a_brush, double a_width, double a_textSize, bool a_bDashed)
        {
            Pen l_pen = new Pen(a_brush, a_textSize / 8);
            if (a_bDashed)
            {
                l_pen.DashStyle = DashStyles.Dash;
            }
            a_group.Children.Add(new GeometryDrawing(null, l_pen, new LineGeometry(new Point(0, -a_level), new Point(a_width, -a_level))));
            if (!string.IsNullOrEmpty(a_strText))
            {
                FormattedText l_text = new FormattedText(a_strText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"),
                    a_textSize, a_brush, m_pixelsPerDip);
                a_group.Children.Add(new GeometryDrawing(a_brush, null, l_text.BuildGeometry(new Point(a_width + a_textSize / 2, -a_level - l_text.Height / 2))));
            }
        }
    }
}
