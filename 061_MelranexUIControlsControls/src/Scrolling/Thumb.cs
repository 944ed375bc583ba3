/*
 * Subclasses the WPF thumb, keys its default style to this type, and adds a CornerRadius
 * dependency property for the template to round the thumb's shape.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Scrolling
{
    public class Thumb : System.Windows.Controls.Primitives.Thumb
    {
        /// <summary>
        /// The default CornerRadius is zero on all four corners, so the thumb is square unless this
        /// is set.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
                nameof(CornerRadius),
                typeof(CornerRadius),
                typeof(Thumb), new PropertyMetadata(default(CornerRadius)));

        static Thumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Thumb), new FrameworkPropertyMetadata(typeof(Thumb)));
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
    }
}
