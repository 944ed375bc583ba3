using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    ///     Interaction logic for MyAccountView.xaml
    /// </summary>
    public partial class MyAccountView : UserControl
    {
        /// <summary>
        /// The account page of the settings; bound by Caliburn.Micro convention.
        /// </summary>
        public MyAccountView()
        {
            InitializeComponent();
        }
    }
}
