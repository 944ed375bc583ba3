/*
 * User control whose code-behind only loads its XAML-defined content and holds no logic.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.Resiliency
{
    /// <summary>
    /// ServiceFailureView.xaml interaction logic
    /// </summary>
    public partial class ServiceFailureView : UserControl
    {
        public ServiceFailureView()
        {
            InitializeComponent();
        }
    }
}
