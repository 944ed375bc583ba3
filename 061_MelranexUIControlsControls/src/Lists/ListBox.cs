/*
 * Extends the WPF ListBox with five dependency properties: ShowItemBorders, MakeTight,
 * CornerRadius and the two edge-spacing flags. Each has a plain wrapper over GetValue and
 * SetValue. The class adds no logic of its own and only holds these values per instance, with the
 * defaults given at registration.
 */
using System.Windows;

namespace Melranex.UI.Controls.Controls.Lists
{
    public class ListBox : System.Windows.Controls.ListBox
    {
        /// <summary>
        /// ShowItemBorders and MakeTight both default to false.
        /// </summary>
        public static readonly DependencyProperty ShowItemBordersProperty = DependencyProperty.Register(
            "ShowItemBorders", typeof(bool),
            typeof(ListBox), new PropertyMetadata(false));

        public static readonly DependencyProperty MakeTightProperty =
            DependencyProperty.Register("MakeTight", typeof(bool), typeof(ListBox),
                new PropertyMetadata(false));

        /// <summary>
        /// Defaults to default(CornerRadius), a radius of zero on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius),
                typeof(ListBox), new PropertyMetadata(default(CornerRadius)));

        /// <summary>
        /// Both spacing flags default to true here, whereas the ComboBox registers them with false.
        /// </summary>
        public static readonly DependencyProperty FirstElementsTopSpacingEnabledProperty =
            DependencyProperty.Register("FirstElementsTopSpacingEnabled", typeof(bool), typeof(ListBox),
                new PropertyMetadata(true));

        public static readonly DependencyProperty LastElementsBottomSpacingEnabledProperty =
            DependencyProperty.Register("LastElementsBottomSpacingEnabled", typeof(bool), typeof(ListBox),
                new PropertyMetadata(true));

        static ListBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ListBox),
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
