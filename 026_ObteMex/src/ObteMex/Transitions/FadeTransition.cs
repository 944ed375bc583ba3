/*
 * Fades the outgoing presenter's opacity down to zero and, when that animation completes, hands
 * control back through EndTransition. The static constructor registers the Duration property and
 * changes the inherited IsNewContentTopmost default for this type only. OnTransitionEnded then
 * removes the opacity animation so the old presenter's opacity is no longer held at zero.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ObteMex.Transitions
{
    /// <summary>
    /// Fades the old Content out over wall clock time.
    /// </summary>
    public class FadeTransition : Transition
    {
        static FadeTransition()
        {
            DurationProperty = DependencyProperty.Register("Duration", typeof(Duration), typeof(FadeTransition), new UIPropertyMetadata(Duration.Automatic));
            Transition.IsNewContentTopmostProperty.OverrideMetadata(typeof(FadeTransition), new FrameworkPropertyMetadata(false));
        }

        public static readonly DependencyProperty DurationProperty;

        #region Properties and events

        /// <summary>
        /// The length of time that the transition takes.
        /// </summary>
        public Duration Duration
        {
            get
            {
                return (Duration)GetValue(DurationProperty);
            }
            set
            {
                SetValue(DurationProperty, value);
            }
        }

        #endregion // Properties and events

        #region  Protected methods

        protected internal override void BeginTransition(
            TransitionPresenter transitionElement, 
            ContentPresenter oldContent, 
            ContentPresenter newContent)
        {
            // The animation sets only a target value, so it starts from the current opacity and a
            // partly faded presenter continues from where it is. With the default
            // Duration.Automatic, WPF runs it for one second.
            DoubleAnimation animation = new DoubleAnimation(0.0, Duration);
            animation.Completed += delegate
            {
                EndTransition(transitionElement, oldContent, newContent);
            };
            oldContent.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        protected override void OnTransitionEnded(TransitionPresenter transitionElement, ContentPresenter oldContent, ContentPresenter newContent)
        {
            // Passing null removes the animation, so Opacity reverts to its base value instead of
            // staying at zero.
            oldContent.BeginAnimation(UIElement.OpacityProperty, null);
        }

        #endregion // Protected methods
    }
}
