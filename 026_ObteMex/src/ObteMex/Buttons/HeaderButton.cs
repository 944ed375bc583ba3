using System.Windows;
using System.Windows.Controls;

namespace ObteMex.Buttons
{
    /// <summary>
    /// A window header button (close, maximize, minimize, restore) drawn by its own style.
    /// </summary>
    public class HeaderButton : Button
    {
        static HeaderButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderButton), new FrameworkPropertyMetadata(typeof(HeaderButton)));
        }
    }
}
