// Stand-in for the Blend SDK's PathListBox and LayoutPath (Microsoft.Expression.Controls, not
// served), used by UCCourseAnimation.xaml through the xmlns
// "http://schemas.microsoft.com/expression/2010/controls". A small working list box that places
// its items evenly along the outline of the shape its first LayoutPath names (SourceElement).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/controls", "Microsoft.Expression.Controls")]

namespace Microsoft.Expression.Controls
{
    /// <summary>
    /// A path that items are laid out along: the outline of SourceElement.
    /// </summary>
    public class LayoutPath : Freezable
    {
        public static readonly DependencyProperty SourceElementProperty = DependencyProperty.Register("SourceElement", typeof(Shape), typeof(LayoutPath));

        public Shape SourceElement
        {
            get { return (Shape)GetValue(SourceElementProperty); }
            set { SetValue(SourceElementProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new LayoutPath();
        }
    }

    /// <summary>
    /// A list box whose items are spread evenly along its first layout path.
    /// </summary>
    public class PathListBox : ListBox
    {
        public static readonly DependencyProperty LayoutPathsProperty = DependencyProperty.Register("LayoutPaths", typeof(FreezableCollection<LayoutPath>), typeof(PathListBox));

        public PathListBox()
        {
            // Set as a value of this element, so the paths get its context and ElementName
            // bindings in them resolve.
            SetValue(LayoutPathsProperty, new FreezableCollection<LayoutPath>());
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(PathPanel)));
        }

        public FreezableCollection<LayoutPath> LayoutPaths
        {
            get { return (FreezableCollection<LayoutPath>)GetValue(LayoutPathsProperty); }
        }
    }

    /// <summary>
    /// The items panel of PathListBox.
    /// </summary>
    public class PathPanel : Panel
    {
        private Matrix lastTransform;

        public PathPanel()
        {
            // The source's position is known only once layout has settled, so arrange again
            // when it moved.
            LayoutUpdated += (sender, e) =>
            {
                Matrix transform;
                if (TryGetTransform(out transform) && transform != lastTransform)
                {
                    InvalidateArrange();
                }
            };
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
            return new Size();
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            List<Point> points = new List<Point>();
            Matrix transform;
            if (TryGetTransform(out transform))
            {
                lastTransform = transform;
                Geometry geometry = Source.RenderedGeometry.Clone();
                geometry.Transform = new MatrixTransform(transform);
                foreach (PathFigure figure in geometry.GetFlattenedPathGeometry().Figures)
                {
                    points.Add(figure.StartPoint);
                    foreach (PathSegment segment in figure.Segments)
                    {
                        PolyLineSegment line = segment as PolyLineSegment;
                        if (line != null)
                        {
                            points.AddRange(line.Points);
                        }
                    }
                }
            }
            double length = 0;
            for (int i = 1; i < points.Count; i++)
            {
                length += (points[i] - points[i - 1]).Length;
            }
            for (int index = 0; index < InternalChildren.Count; index++)
            {
                UIElement child = InternalChildren[index];
                Point at = PointAt(points, length * index / InternalChildren.Count);
                child.Arrange(new Rect(new Point(at.X - child.DesiredSize.Width / 2, at.Y - child.DesiredSize.Height / 2), child.DesiredSize));
            }
            return finalSize;
        }

        private Shape Source
        {
            get
            {
                PathListBox owner = ItemsControl.GetItemsOwner(this) as PathListBox;
                return owner != null && owner.LayoutPaths.Count > 0 ? owner.LayoutPaths[0].SourceElement : null;
            }
        }

        private bool TryGetTransform(out Matrix transform)
        {
            transform = Matrix.Identity;
            Shape source = Source;
            if (source == null || PresentationSource.FromVisual(source) == null || PresentationSource.FromVisual(this) == null)
            {
                return false;
            }
            MatrixTransform matrix = source.TransformToVisual(this) as MatrixTransform;
            if (matrix == null)
            {
                return false;
            }
            transform = matrix.Matrix;
            return true;
        }

        private static Point PointAt(List<Point> points, double distance)
        {
            for (int i = 1; i < points.Count; i++)
            {
                double step = (points[i] - points[i - 1]).Length;
                if (distance <= step && step > 0)
                {
                    return points[i - 1] + (points[i] - points[i - 1]) * (distance / step);
                }
                distance -= step;
            }
            return points.Count > 0 ? points[points.Count - 1] : new Point();
        }
    }
}
