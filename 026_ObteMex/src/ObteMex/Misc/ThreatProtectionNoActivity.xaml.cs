/*
 * A WPF user control whose visible content is defined entirely in its XAML markup, with no added
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObteMex.Misc
{
    /// <summary>
    /// ThreatProtectionNoActivity.xaml 的交互逻辑
    /// </summary>
    public partial class ThreatProtectionNoActivity : UserControl
    {
        public ThreatProtectionNoActivity()
        {
            // Loads the XAML-defined elements; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
