using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// Interaction logic for AnonymousDataControlView.xaml
    /// </summary>
    public partial class AnonymousDataControlView : UserControl
    {
        /// <summary>
        /// The view of AnonymousDataControlViewModel (the General tab's data consent); bound by
        /// Caliburn.Micro convention.
        /// </summary>
        public AnonymousDataControlView()
        {
            InitializeComponent();
        }
    }
}
