/*
 * Defines the same lookless brush-holding control as its 16 counterpart, registered separately so
 * each type gets its own default style and a transparent StateBrush until set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Icons
{
    public class StatefulIconStatus24 : Control
    {
        // Using a DependencyProperty as the backing store for StateBrush.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StateBrushProperty =
            DependencyProperty.Register("StateBrush", typeof(Brush), typeof(StatefulIconStatus24),
                new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Without this override, WPF would use Control's style and this type's own template would
        /// never load.
        /// </summary>
        static StatefulIconStatus24()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatefulIconStatus24), new FrameworkPropertyMetadata(typeof(StatefulIconStatus24)));
        }

        /// <summary>
        /// XAML writes the dependency property through SetValue and bypasses this getter and
        /// setter, so put no extra logic here.
        /// </summary>
        public Brush StateBrush
        {
            get { return (Brush)GetValue(StateBrushProperty); }
            set { SetValue(StateBrushProperty, value); }
        }
    }
}
