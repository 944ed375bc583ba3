using System.Windows.Controls;

namespace LorbeRel.Views.Login
{
    /// <summary>
    /// The view of OldLoginViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class OldLoginView : UserControl
    {
        public OldLoginView()
        {
            InitializeComponent();
        }
    }
}
