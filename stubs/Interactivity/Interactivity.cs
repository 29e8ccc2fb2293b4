/*
 * Stand-in for the Blend SDK's behaviours (System.Windows.Interactivity, and the drag behaviour
 * of Microsoft.Expression.Interactions), which no registry serves for net48. Only what 036's eye
 * marking (UCRegistFaceImageEvaluation) calls: Interaction.GetBehaviors(element).Add(behaviour)
 * and MouseDragElementBehavior with ConstrainToParentBounds, X and Y. The behaviour drags its
 * element with the left mouse button (a TranslateTransform), keeps it inside its parent when
 * ConstrainToParentBounds is set, and reports the element's top-left corner in the coordinates
 * of its window as X and Y (NaN until it has been dragged).
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Interactivity
{
    /// <summary>A behaviour attached to one element.</summary>
    public abstract class Behavior
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject element)
        {
            AssociatedObject = element;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }
    }

    /// <summary>The behaviours of one element; adding one attaches it.</summary>
    public class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}

namespace Microsoft.Expression.Interactivity.Layout
{
    using System.Windows.Interactivity;

    /// <summary>Lets the user drag the element it is attached to.</summary>
    public class MouseDragElementBehavior : Behavior
    {
        private FrameworkElement element;
        private Point grip;

        public bool ConstrainToParentBounds { get; set; }

        /// <summary>Left of the element in its window, NaN until dragged.</summary>
        public double X { get; private set; } = double.NaN;

        /// <summary>Top of the element in its window, NaN until dragged.</summary>
        public double Y { get; private set; } = double.NaN;

        protected override void OnAttached()
        {
            element = (FrameworkElement)AssociatedObject;
            element.MouseLeftButtonDown += (s, e) =>
            {
                grip = e.GetPosition(element);
                element.CaptureMouse();
                e.Handled = true;
            };
            element.MouseLeftButtonUp += (s, e) => element.ReleaseMouseCapture();
            element.MouseMove += (s, e) =>
            {
                if (element.IsMouseCaptured)
                {
                    MoveTo(e.GetPosition(Parent) - (Vector)grip);
                }
            };
        }

        private FrameworkElement Parent
        {
            get { return (FrameworkElement)VisualTreeHelper.GetParent(element); }
        }

        private void MoveTo(Point topLeft)
        {
            FrameworkElement parent = Parent;
            if (ConstrainToParentBounds)
            {
                topLeft.X = Math.Max(0, Math.Min(topLeft.X, parent.ActualWidth - element.ActualWidth));
                topLeft.Y = Math.Max(0, Math.Min(topLeft.Y, parent.ActualHeight - element.ActualHeight));
            }
            TranslateTransform move = element.RenderTransform as TranslateTransform;
            if (move == null)
            {
                move = new TranslateTransform();
                element.RenderTransform = move;
            }
            Vector delta = topLeft - element.TranslatePoint(new Point(0, 0), parent);
            move.X += delta.X;
            move.Y += delta.Y;

            Visual root = element;
            for (DependencyObject up = element; up != null; up = VisualTreeHelper.GetParent(up))
            {
                root = up as Visual ?? root;
            }
            Point inWindow = element.TransformToAncestor(root).Transform(new Point(0, 0));
            X = inWindow.X;
            Y = inWindow.Y;
        }
    }
}
