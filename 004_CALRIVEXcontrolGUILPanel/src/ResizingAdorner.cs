/*
 * Adds four corner thumbs to an element so it can be resized by dragging while it keeps the
 * ScaleSize aspect ratio (4:3 by default). The adorner owns the thumbs through a VisualCollection
 * and lays them out at the element's corners in ArrangeOverride. Each drag step turns the thumb
 * movement into a new size, shifts the margin so the opposite corner stays fixed, and clamps the
 * result to the parent's bounds. When a drag ends, SizeChangeFinish is raised.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;

namespace CALRIVEX.control.GUI.LPanel
{
    public class ResizingAdorner : Adorner
    {
        /// <summary>
        /// Holds the four thumbs so WPF can render and hit-test them as children of the adorner.
        /// </summary>
        VisualCollection visualChildren;
        public Thumb topLeft, topRight, bottomLeft, bottomRight;
        /// <summary>
        /// Width and height here only set the ratio used to derive one side from the other; their
        /// absolute values do not matter.
        /// </summary>
        public Size _ScaleSize = new Size(320, 240);
        public ResizingAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // The collection must exist before BuildAdornerCorner runs, since each thumb is added
            // to it.
            visualChildren = new VisualCollection(this);
            BuildAdornerCorner(ref topLeft, Cursors.SizeNWSE);
            BuildAdornerCorner(ref topRight, Cursors.SizeNESW);
            BuildAdornerCorner(ref bottomLeft, Cursors.SizeNESW);
            BuildAdornerCorner(ref bottomRight, Cursors.SizeNWSE);

            bottomLeft.DragDelta += CornerThumb_DragDelta;
            bottomRight.DragDelta += CornerThumb_DragDelta;
            topLeft.DragDelta += CornerThumb_DragDelta;
            topRight.DragDelta += CornerThumb_DragDelta;

            bottomLeft.DragCompleted += CornerThumb_DragCompleted;
            bottomRight.DragCompleted += CornerThumb_DragCompleted;
            topLeft.DragCompleted += CornerThumb_DragCompleted;
            topRight.DragCompleted += CornerThumb_DragCompleted;
        }

        private void CornerThumb_DragDelta(object sender, DragDeltaEventArgs args)
        {
            // get element
            FrameworkElement frameEleAdorned = this.AdornedElement as FrameworkElement;
            if (null == frameEleAdorned)
                return;

            // get cornor(Thumb) that triggered his event
            Thumb thumb = sender as Thumb;
            if (null == thumb)
                return;

            // get parent element
            FrameworkElement parent = frameEleAdorned.Parent as FrameworkElement;
            if (null == parent)
                return;

            // record element size
            double oldWidth = frameEleAdorned.Width;
            double oldHeight = frameEleAdorned.Height;

            // resize / move element according to his cornor that triggered movement
            double absoluteX = 0, absoluteY = 0;
            Thickness thickness = frameEleAdorned.Margin;
            // Movement is turned into growth along each axis: a drag away from the element's
            // interior is positive and a drag toward it is negative.
            if (sender == topLeft)
            {
                // negative increment when triggered by top-left thumb
                absoluteX = -args.HorizontalChange;
                absoluteY = -args.VerticalChange;
            }
            else if (sender == topRight)
            {
                // positive increment when triggered by top-right thumb
                absoluteX = args.HorizontalChange;
                absoluteY = -args.VerticalChange;
            }
            else if (sender == bottomLeft)
            {
                // negative increment when triggered by bottom-left thumb
                absoluteX = -args.HorizontalChange;
                absoluteY = args.VerticalChange;
            }
            else if (sender == bottomRight)
            {
                // positive increment when triggered by bottom right thumb
                absoluteX = args.HorizontalChange;
                absoluteY = args.VerticalChange;
            }

            // A growing drag is ignored once the element touches the parent edge on either side
            // that the dragged corner faces.
            if (absoluteX > 0 || absoluteY > 0)
            {
                bool atLeft = thickness.Left <= 0, atTop = thickness.Top <= 0;
                bool atRight = thickness.Left + oldWidth >= parent.ActualWidth, atBottom = thickness.Top + oldHeight >= parent.ActualHeight;
                if ((sender == topLeft && (atLeft || atTop)) || (sender == topRight && (atRight || atTop)) || (sender == bottomLeft && (atLeft || atBottom)) || (sender == bottomRight && (atRight || atBottom)))
                    return;
            }

            double newWidth, newHeight;
            // determine if the x axis or the y axis shall be evaluated for the change in size
            // either way, try to be uniform
            if (absoluteX > absoluteY)
            {
                newWidth = oldWidth + absoluteX;
                newHeight = newWidth * _ScaleSize.Height / _ScaleSize.Width;
            }
            else
            {
                newHeight = oldHeight + absoluteY;
                newWidth = newHeight * _ScaleSize.Width / _ScaleSize.Height;
            }

            // don't let it shrink too much
            double minWidth = frameEleAdorned.MinWidth;
            double minHeight = minWidth * _ScaleSize.Height / _ScaleSize.Width;

            // check if larger then Maximum value
            double maxWidth = frameEleAdorned.MaxWidth;
            double maxHeight = maxWidth * _ScaleSize.Height / _ScaleSize.Width;
            if (newWidth < minWidth || newHeight < minHeight)
            {
                newWidth = minWidth;
                newHeight = minHeight;
            }

            if (maxWidth < newWidth  || maxHeight < newHeight )
            {
                newWidth = maxWidth;
                newHeight = maxHeight;
            }

            // set top-left corner position of adorned element
            if (sender == topLeft)
            {
                thickness.Left -= (newWidth - oldWidth);
                thickness.Top -= (newHeight - oldHeight);
            }
            else if (sender == topRight)
            {
                thickness.Top -= (newHeight - oldHeight);
            }
            else if (sender == bottomLeft)
            {
                thickness.Left -= (newWidth - oldWidth);
            }
            else if (sender == bottomRight)
            {
                // nothing to do
            }

            // Clamping against the parent trims width or height on its own, so at an edge the
            // final size can leave the set ratio.
            if (thickness.Left < 0)
            {
                newWidth += thickness.Left;
                thickness.Left = 0;
            }
            if (thickness.Top < 0)
            {
                newHeight += thickness.Top;
                thickness.Top = 0;
            }
            if ((thickness.Left + newWidth) > parent.ActualWidth)
            {
                newWidth = parent.ActualWidth - thickness.Left;
            }
            if ((thickness.Top + newHeight) > parent.ActualHeight)
            {
                newHeight = parent.ActualHeight - thickness.Top;
            }

            frameEleAdorned.Width = newWidth;
            frameEleAdorned.Height = newHeight;
            frameEleAdorned.Margin = thickness;
        }

        /// <summary>
        /// HandleStyle 0, the default, centres each thumb on its corner; any other value keeps
        /// thumbs inside the element.
        /// </summary>
        public int HandleStyle { get; set; }
        public int HandleSize { get; set; }
        public Size ScaleSize { get { return _ScaleSize; } set { _ScaleSize = value; } }

        /// <summary>
        /// Raised once at the end of each corner drag, after the size has already been applied by
        /// the drag steps.
        /// </summary>
        public event EventHandler<EventArgs> SizeChangeFinish;
        private void CornerThumb_DragCompleted(object sender, DragCompletedEventArgs args)
        {
            if (null != SizeChangeFinish)
                SizeChangeFinish(this, new EventArgs());
        }

        /// <summary>
        /// The thumb is passed by ref so the field itself is assigned; an existing thumb is left as
        /// is.
        /// </summary>
        private void BuildAdornerCorner(ref Thumb cornerThumb, Cursor customizedCursor)
        {
            if (cornerThumb != null)
                return;

            cornerThumb = new Thumb();
            // set some appearance properties
            cornerThumb.Cursor = customizedCursor;
            // The 9-unit size is what ArrangeOverride halves to centre the thumbs.
            cornerThumb.Height = 9;
            cornerThumb.Width = 9;
            cornerThumb.Background = new SolidColorBrush(Colors.Azure);
            cornerThumb.BorderBrush = new SolidColorBrush(Colors.Azure);
            cornerThumb.BorderThickness = new Thickness(0);

            visualChildren.Add(cornerThumb);
        }

        // Arrange the Adorners.
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Each thumb is placed inside the corner and then, for style 0, shifted outward by
            // half of topLeft's size (4.5 units), which matches the others because all four are
            // built the same size.
            Size adornerDesiredSize = topLeft.DesiredSize;
            Point adornerPoint = new Point(0.0, 0.0);

            if (HandleStyle == 0)
            {
                adornerPoint.X = adornerPoint.X - (topLeft.Width) / 2;
                adornerPoint.Y = adornerPoint.Y - (topLeft.Height) / 2;
            }
            
            topLeft.Arrange(new Rect(adornerPoint, adornerDesiredSize));

            // topRight corner  
            adornerDesiredSize = topRight.DesiredSize;
            adornerPoint = new Point(finalSize.Width - adornerDesiredSize.Width, 0);
            if (HandleStyle == 0)
            {
                adornerPoint.X = adornerPoint.X + (topLeft.Width) / 2;
                adornerPoint.Y = adornerPoint.Y - (topLeft.Height) / 2;
            }
            topRight.Arrange(new Rect(adornerPoint, adornerDesiredSize));

            // bottomLeft corner  
            adornerDesiredSize = bottomLeft.DesiredSize;
            adornerPoint = new Point(0, finalSize.Height - adornerDesiredSize.Height);
            if (HandleStyle == 0)
            {
                adornerPoint.X = adornerPoint.X - (topLeft.Width) / 2;
                adornerPoint.Y = adornerPoint.Y + (topLeft.Height) / 2;
            }
            bottomLeft.Arrange(new Rect(adornerPoint, adornerDesiredSize));

            // bottomRight corner  
            adornerDesiredSize = bottomRight.DesiredSize;
            adornerPoint = new Point(finalSize.Width - adornerDesiredSize.Width, finalSize.Height - adornerDesiredSize.Height);
            if (HandleStyle == 0)
            {
                adornerPoint.X = adornerPoint.X + (topLeft.Width) / 2;
                adornerPoint.Y = adornerPoint.Y + (topLeft.Height) / 2;
            }
            bottomRight.Arrange(new Rect(adornerPoint, adornerDesiredSize));

            return (finalSize);
        }

        /// <summary>
        /// Overriding the count and GetVisualChild is what makes the thumbs part of the visual
        /// tree; without them they would not render or receive input.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return visualChildren.Count;
            }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visualChildren[index];
        }
    }
}
