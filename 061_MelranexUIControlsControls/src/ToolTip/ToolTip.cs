/*
 * Subclasses the WPF tooltip, keys its default style to this type, adds a string TextContent
 * dependency property for the template to show, and exposes the template's border part as
 * ToolTipBorder.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.ToolTip
{
    public class ToolTip : System.Windows.Controls.ToolTip
    {
        private const string BorderName = "ToolTipBorder";

        public static readonly DependencyProperty TextContentProperty =
            DependencyProperty.Register(
                nameof(TextContent),
                typeof(string),
                typeof(ToolTip), new PropertyMetadata(default(string)));

        static ToolTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolTip), new FrameworkPropertyMetadata(typeof(ToolTip)));
        }

        public string TextContent
        {
            get => (string)GetValue(TextContentProperty);
            set => SetValue(TextContentProperty, value);
        }

        public Border ToolTipBorder { get; private set; }

        public override void OnApplyTemplate()
        {
            // This lookup runs before base OnApplyTemplate. The result is null when the template
            // has no part with that name or the part is not a Border.
            ToolTipBorder = Template.FindName(BorderName, this) as Border;
            base.OnApplyTemplate();
        }
    }
}
