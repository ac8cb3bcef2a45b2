// Stand-in for the Xamarin.Forms.WrapLayout package, which is not served here: a layout that
// places its children in a line and wraps them onto the next line when they don't fit.
using System;

namespace Xamarin.Forms
{
    public class WrapLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(WrapLayout), StackOrientation.Vertical,
                propertyChanged: (bindable, oldValue, newValue) => ((WrapLayout)bindable).InvalidateLayout());

        public StackOrientation Orientation
        {
            get { return (StackOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(Place(0, 0, widthConstraint, heightConstraint, false));
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            Place(x, y, width, height, true);
        }

        /// <summary>
        /// Walks the visible children in order; a child that would pass the end of the line starts
        /// the next one. Returns the size the children take.
        /// </summary>
        Size Place(double x, double y, double width, double height, bool layout)
        {
            bool horizontal = Orientation == StackOrientation.Horizontal;
            double room = horizontal ? width : height;
            double along = 0, across = 0, line = 0, longest = 0;
            foreach (var child in Children)
            {
                if (!child.IsVisible)
                    continue;
                var request = child.Measure(width, height).Request;
                double childAlong = horizontal ? request.Width : request.Height;
                if (along > 0 && along + childAlong > room)
                {
                    across += line;
                    along = 0;
                    line = 0;
                }
                if (layout)
                {
                    var bounds = horizontal
                        ? new Rectangle(x + along, y + across, request.Width, request.Height)
                        : new Rectangle(x + across, y + along, request.Width, request.Height);
                    LayoutChildIntoBoundingRegion(child, bounds);
                }
                along += childAlong;
                longest = Math.Max(longest, along);
                line = Math.Max(line, horizontal ? request.Height : request.Width);
            }
            across += line;
            return horizontal ? new Size(longest, across) : new Size(across, longest);
        }
    }
}
