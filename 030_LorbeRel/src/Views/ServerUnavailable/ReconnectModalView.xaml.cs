/*
 * FlatWindow-based modal window whose constructor only loads its XAML layout; the code-behind adds
 * no behavior.
 */
using System.Windows.Controls;
using ObteMex.Windows;

namespace LorbeRel.Views.ServerUnavailable
{
    /// <summary>
    /// Interaction logic for ReconnectModalView.xaml
    /// </summary>
    public partial class ReconnectModalView : FlatWindow
    {
        public ReconnectModalView()
        {
            InitializeComponent();
        }
    }
}
