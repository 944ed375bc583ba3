using System.Windows;

namespace Melranex.UI.Controls.Controls.Icons
{
    /// <summary>
    /// An Icon that changes colours depending on it's <see cref="Melranex.UI.Controls.Controls.State"/>
    /// </summary>
    public class StatefulIcon : Icon
    {
        // Using a DependencyProperty as the backing store for State.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register("State", typeof(State), typeof(StatefulIcon), 
                new PropertyMetadata(State.Info));

        /// <summary>
        /// Without this override the control would keep the base Icon style and ignore the
        /// StatefulIcon template.
        /// </summary>
        static StatefulIcon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatefulIcon), new FrameworkPropertyMetadata(typeof(StatefulIcon)));
        }

        /// <summary>
        /// Current <see cref="Melranex.UI.Controls.Controls.State"/> of the Control
        /// </summary>
        public State State
        {
            // State defaults to Info when never set, so an unconfigured icon shows info colours.
            get { return (State)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }
    }
}
