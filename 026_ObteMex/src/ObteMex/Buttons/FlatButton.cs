using System.Windows;
using System.Windows.Controls;

namespace ObteMex.Buttons
{
    /// <summary>
    /// A borderless button drawn by its own style.
    /// </summary>
    public class FlatButton : Button
    {
        static FlatButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlatButton), new FrameworkPropertyMetadata(typeof(FlatButton)));
        }
    }
}
