using System.Windows;
using System.Windows.Controls;
using ObteMex.Windows;

// ReSharper disable RedundantExtendsListEntry

namespace LorbeRel.Views.Expiration
{
    /// <summary>
    /// ExpiredMembershipView.xaml interaction logic
    /// </summary>
    public partial class ExpiredMembershipView : FlatWindow
    {
        /// <summary>
        /// Window chrome comes from FlatWindow; there is no code-behind logic.
        /// </summary>
        public ExpiredMembershipView()
        {
            InitializeComponent();
        }
    }
}
