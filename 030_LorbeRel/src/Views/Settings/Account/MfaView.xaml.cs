using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Account
{
    /// <summary>
    /// Interaction logic for MfaView.xaml
    /// </summary>
    public partial class MfaView : UserControl
    {
        /// <summary>
        /// The view of MfaViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MfaView()
        {
            InitializeComponent();
        }
    }
}
