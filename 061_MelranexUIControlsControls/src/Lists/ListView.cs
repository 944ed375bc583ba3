/*
 * Gives the WPF ListView the same five dependency properties and defaults as the ListBox in this
 * namespace, each wrapped by a plain GetValue/SetValue property. Nothing else is added, so the
 * control only stores these values per instance.
 */
using System.Windows;

namespace Melranex.UI.Controls.Controls.Lists
{
    public class ListView : System.Windows.Controls.ListView
    {
        /// <summary>
        /// ShowItemBorders and MakeTight start out false.
        /// </summary>
        public static readonly DependencyProperty ShowItemBordersProperty = DependencyProperty.Register(
            "ShowItemBorders", typeof(bool),
            typeof(ListView), new PropertyMetadata(false));

        public static readonly DependencyProperty MakeTightProperty =
            DependencyProperty.Register("MakeTight", typeof(bool), typeof(ListView),
                new PropertyMetadata(false));

        /// <summary>
        /// The default is a CornerRadius of zero on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius),
                typeof(ListView), new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// Both spacing flags start out true, matching ListBox and unlike ComboBox.
        /// </summary>
        public static readonly DependencyProperty FirstElementsTopSpacingEnabledProperty =
            DependencyProperty.Register("FirstElementsTopSpacingEnabled", typeof(bool), typeof(ListView),
                new PropertyMetadata(true));

        public static readonly DependencyProperty LastElementsBottomSpacingEnabledProperty =
            DependencyProperty.Register("LastElementsBottomSpacingEnabled", typeof(bool), typeof(ListView),
                new PropertyMetadata(true));

        static ListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListView),
                new FrameworkPropertyMetadata(null));
        }

        public bool FirstElementsTopSpacingEnabled
        {
            get => (bool)GetValue(FirstElementsTopSpacingEnabledProperty);
            set => SetValue(FirstElementsTopSpacingEnabledProperty, value);
        }

        public bool LastElementsBottomSpacingEnabled
        {
            get => (bool)GetValue(LastElementsBottomSpacingEnabledProperty);
            set => SetValue(LastElementsBottomSpacingEnabledProperty, value);
        }

        public CornerRadius CornerRadius
        {
            get => (CornerRadius)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public bool ShowItemBorders
        {
            get => (bool)GetValue(ShowItemBordersProperty);
            set => SetValue(ShowItemBordersProperty, value);
        }

        public bool MakeTight
        {
            get => (bool)GetValue(MakeTightProperty);
            set => SetValue(MakeTightProperty, value);
        }
    }
}
