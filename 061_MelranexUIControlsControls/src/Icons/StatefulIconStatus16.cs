/*
 * Defines a lookless control whose only state is a brush; its look comes from whatever default
 * style is keyed to this type, and a template there can bind to StateBrush, which stays
 * transparent until set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Icons
{
    public class StatefulIconStatus16 : Control
    {
        // Using a DependencyProperty as the backing store for StateBrush.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StateBrushProperty =
            DependencyProperty.Register("StateBrush", typeof(Brush), typeof(StatefulIconStatus16), 
                new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// Overriding the default style key makes WPF apply the style keyed to this type instead of
        /// the one for Control.
        /// </summary>
        static StatefulIconStatus16()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatefulIconStatus16), new FrameworkPropertyMetadata(typeof(StatefulIconStatus16)));
        }

        /// <summary>
        /// Bindings and styles set StateBrushProperty directly, so logic added to this wrapper
        /// would be skipped.
        /// </summary>
        public Brush StateBrush
        {
            get { return (Brush)GetValue(StateBrushProperty); }
            set { SetValue(StateBrushProperty, value); }
        }
    }
}
