// Stand-in for the Blend SDK's RegularPolygon (Microsoft.Expression.Drawing, not served), used by
// UCCourseAnimation.xaml through the xmlns "http://schemas.microsoft.com/expression/2010/drawing".
// A small working shape: a regular polygon, or a star when InnerRadius is below 1.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/drawing", "Microsoft.Expression.Shapes")]

namespace Microsoft.Expression.Shapes
{
    /// <summary>
    /// A regular polygon (or star) filling its bounds, with its first point at the top.
    /// </summary>
    public class RegularPolygon : Shape
    {
        public static readonly DependencyProperty PointCountProperty = DependencyProperty.Register("PointCount", typeof(int), typeof(RegularPolygon),
            new FrameworkPropertyMetadata(5, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public static readonly DependencyProperty InnerRadiusProperty = DependencyProperty.Register("InnerRadius", typeof(double), typeof(RegularPolygon),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        static RegularPolygon()
        {
            StretchProperty.OverrideMetadata(typeof(RegularPolygon), new FrameworkPropertyMetadata(Stretch.Fill));
        }

        /// <summary>
        /// Number of outer points.
        /// </summary>
        public int PointCount
        {
            get { return (int)GetValue(PointCountProperty); }
            set { SetValue(PointCountProperty, value); }
        }

        /// <summary>
        /// Radius of the inner points as a share of the outer radius (1 gives a polygon).
        /// </summary>
        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                int count = Math.Max(3, PointCount);
                bool star = InnerRadius < 1;
                int steps = star ? count * 2 : count;
                StreamGeometry geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    for (int i = 0; i < steps; i++)
                    {
                        double radius = star && i % 2 == 1 ? 0.5 * InnerRadius : 0.5;
                        double angle = Math.PI * 2 * i / steps - Math.PI / 2;
                        Point point = new Point(0.5 + radius * Math.Cos(angle), 0.5 + radius * Math.Sin(angle));
                        if (i == 0)
                        {
                            context.BeginFigure(point, true, true);
                        }
                        else
                        {
                            context.LineTo(point, true, false);
                        }
                    }
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
