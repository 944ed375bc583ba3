using System.Windows.Controls;

namespace LorbeRel.Views.Settings.ReferAFriend
{
    /// <summary>
    /// The view of ReferAFriendViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ReferAFriendView : UserControl
    {
        public ReferAFriendView()
        {
            InitializeComponent();
        }
    }
}
