using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Update
{
    /// <summary>
    /// Interaction logic for UpdateInfoView.xaml
    /// </summary>
    public partial class UpdateInfoView : UserControl
    {
        /// <summary>
        /// The view of UpdateInfoViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public UpdateInfoView()
        {
            InitializeComponent();
        }
    }
}
