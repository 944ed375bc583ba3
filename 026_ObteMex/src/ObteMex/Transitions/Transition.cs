using System.Windows;
using System.Windows.Controls;

namespace ObteMex.Transitions
{
    /// <summary>
    /// Animates a TransitionPresenter from its old content to its new one. The base ends at once;
    /// a derived transition animates and calls EndTransition when done.
    /// </summary>
    public abstract class Transition : DependencyObject
    {
        /// <summary>
        /// Whether the new content is drawn over the old one while the transition runs.
        /// </summary>
        public static readonly DependencyProperty IsNewContentTopmostProperty =
            DependencyProperty.Register("IsNewContentTopmost", typeof(bool), typeof(Transition), new FrameworkPropertyMetadata(true));

        public bool IsNewContentTopmost
        {
            get => (bool)GetValue(IsNewContentTopmostProperty);
            set => SetValue(IsNewContentTopmostProperty, value);
        }

        protected internal virtual void BeginTransition(TransitionPresenter transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            EndTransition(transitionElement, oldContent, newContent);
        }

        protected void EndTransition(TransitionPresenter transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            OnTransitionEnded(transitionElement, oldContent, newContent);
            transitionElement.OnTransitionCompleted(oldContent);
        }

        protected virtual void OnTransitionEnded(TransitionPresenter transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
        }
    }
}
