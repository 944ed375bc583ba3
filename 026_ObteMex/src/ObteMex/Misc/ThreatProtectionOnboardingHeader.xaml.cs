/*
 * WPF user control code-behind whose constructor builds its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ObteMex.Misc
{
    public partial class ThreatProtectionOnboardingHeader : UserControl
    {
        public ThreatProtectionOnboardingHeader()
        {
            InitializeComponent();
        }
    }
}
