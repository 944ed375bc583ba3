using System.Windows;
using System.Windows.Controls;

namespace ObteMex.Buttons
{
    /// <summary>
    /// A button shown as a caption-style text link, drawn by its own style.
    /// </summary>
    public class VisualCaptionButton : Button
    {
        static VisualCaptionButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VisualCaptionButton), new FrameworkPropertyMetadata(typeof(VisualCaptionButton)));
        }
    }
}
