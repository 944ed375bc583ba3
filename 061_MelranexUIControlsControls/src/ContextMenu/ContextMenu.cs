/*
 * A ContextMenu with its own default style and a PanelBackground brush property. It also exposes
 * ContextMenuBorder, a handle to the template element named Border, which is refreshed each time a
 * template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Melranex.UI.Controls.Controls.ContextMenu
{
    public class ContextMenu : System.Windows.Controls.ContextMenu
    {
        private const string BorderName = "Border";
        
        public static readonly DependencyProperty PanelBackgroundProperty = DependencyProperty.Register(nameof(PanelBackground), typeof(Brush), typeof(ContextMenu), new PropertyMetadata(null));
        
        static ContextMenu() => DefaultStyleKeyProperty.OverrideMetadata(typeof(ContextMenu), new FrameworkPropertyMetadata(typeof(ContextMenu)));
        
        public Brush PanelBackground
        {
            set => SetValue(PanelBackgroundProperty, value);
            get => (Brush)GetValue(PanelBackgroundProperty);
        }
        
        public Border? ContextMenuBorder { private set; get; }
        
        public override void OnApplyTemplate()
        {
                 // The lookup runs before the base call. The result is null when the template has
                 // no element by that name or when that element is not a Border.
                 ContextMenuBorder = Template.FindName(BorderName, this) as Border;
                base.OnApplyTemplate();
            }
        }  
}
