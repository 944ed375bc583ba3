using System.Windows;

namespace ObteMex.Windows
{
    /// <summary>
    /// A window without system chrome, drawn by its own style.
    /// </summary>
    public class FlatWindow : Window
    {
        static FlatWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlatWindow), new FrameworkPropertyMetadata(typeof(FlatWindow)));
        }
    }
}
