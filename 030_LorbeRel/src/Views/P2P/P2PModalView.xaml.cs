/*
 * Code-behind for P2PModalView, a FlatWindow whose constructor just loads its XAML.
 */
using ObteMex.Windows;

namespace LorbeRel.Views.P2P
{
    public partial class P2PModalView : FlatWindow
    {
        public P2PModalView()
        {
            InitializeComponent();
        }
    }
}
