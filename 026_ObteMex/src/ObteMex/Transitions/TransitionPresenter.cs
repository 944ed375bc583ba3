/*
 * Hosts one Grid as its only visual child and stacks a ContentPresenter for each Content value in
 * it. Setting Content calls SwapContent, which wraps the value, records it as the current
 * presenter, and places it above or below the previous one. With no previous presenter nothing
 * more happens. With no Transition the previous one is removed at once; otherwise both go to the
 * Transition, and the old presenter stays in the grid until OnTransitionCompleted removes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObteMex.Transitions
{
    /// <summary>
    /// Shows Content; when Content changes and a Transition is set, the old and new content are
    /// both shown while the transition runs, and the old one is dropped when it ends.
    /// </summary>
    public class TransitionPresenter : FrameworkElement
    {
        /// <summary>
        /// This change callback drives every swap; TransitionProperty has none, so changing
        /// Transition only affects later swaps.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(TransitionPresenter), new PropertyMetadata(null, OnContentChanged));

        public static readonly DependencyProperty TransitionProperty =
            DependencyProperty.Register(nameof(Transition), typeof(Transition), typeof(TransitionPresenter), new PropertyMetadata(null));

        private readonly Grid _children = new Grid();
        private ContentPresenter _current;

        public TransitionPresenter()
        {
            // Registers the grid as this element's visual child; without this the grid is not in
            // the visual tree and nothing renders.
            AddVisualChild(_children);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public Transition Transition
        {
            get => (Transition)GetValue(TransitionProperty);
            set => SetValue(TransitionProperty, value);
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// The index is ignored because VisualChildrenCount is always 1.
        /// </summary>
        protected override Visual GetVisualChild(int index) => _children;

        protected override Size MeasureOverride(Size availableSize)
        {
            _children.Measure(availableSize);
            return _children.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _children.Arrange(new Rect(finalSize));
            return finalSize;
        }

        internal void OnTransitionCompleted(ContentPresenter oldContent)
        {
            _children.Children.Remove(oldContent);
        }

        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TransitionPresenter)d).SwapContent(e.NewValue);
        }

        private void SwapContent(object content)
        {
            var oldContent = _current;
            var newContent = new ContentPresenter { Content = content };
            _current = newContent;

            var transition = Transition;
            if (transition != null && !transition.IsNewContentTopmost)
            {
                // Index 0 puts the new presenter first in the grid, so the old content, added
                // earlier, draws over it.
                _children.Children.Insert(0, newContent);
            }
            else
            {
                _children.Children.Add(newContent);
            }

            if (oldContent == null)
            {
                return;
            }

            if (transition == null)
            {
                _children.Children.Remove(oldContent);
                return;
            }

            transition.BeginTransition(this, oldContent, newContent);
        }
    }
}
