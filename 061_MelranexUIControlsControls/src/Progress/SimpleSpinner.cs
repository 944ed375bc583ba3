/*
 * Declares a control whose only state of its own is a Brush dependency property, for a template to
 * bind; it adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.Progress
{
    public class SimpleSpinner : System.Windows.Controls.Control
    {
        /// <summary>
        /// Registered with a null default, so the Brush reads as null until a style, binding or
        /// caller sets it.
        /// </summary>
        public static readonly DependencyProperty BrushProperty =
            DependencyProperty.Register(
                nameof(Brush),
                typeof(Brush),
                typeof(SimpleSpinner), new FrameworkPropertyMetadata(default(Brush)));

        static SimpleSpinner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SimpleSpinner),
                new FrameworkPropertyMetadata(default(System.Windows.Controls.Control)));
        }

        public Brush Brush
        {
            get => (Brush)GetValue(BrushProperty);
            set => SetValue(BrushProperty, value);
        }
    }
}
