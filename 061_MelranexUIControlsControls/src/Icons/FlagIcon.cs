/*
 * Defines a WPF control whose only own state is the FlagIconType dependency property, and which is
 * drawn by the style keyed to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Icons
{
    public class FlagIcon : Control
    {
        public static readonly DependencyProperty FlagIconTypeProperty;

        static FlagIcon()
        {
            // Registered with FlagIconType.None as the default, so an icon whose type is never set
            // reads as None.
            FlagIconTypeProperty = DependencyProperty.Register("FlagIconType", typeof(FlagIconType), typeof(FlagIcon), new PropertyMetadata(FlagIconType.None));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlagIcon), new FrameworkPropertyMetadata(typeof(FlagIcon)));
        }

        public FlagIconType FlagIconType
        {
            get => (FlagIconType)GetValue(FlagIconTypeProperty);
            set => SetValue(FlagIconTypeProperty, value);
        }
    }
}
