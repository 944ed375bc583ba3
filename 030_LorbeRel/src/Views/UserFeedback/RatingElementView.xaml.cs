using System.Windows.Controls;

namespace LorbeRel.Views.UserFeedback
{
    /// <summary>
    ///     Interaction logic for RatingElementView.xaml
    /// </summary>
    public partial class RatingElementView : UserControl
    {
        /// <summary>
        /// One star of the feedback rating, bound through its view model.
        /// </summary>
        public RatingElementView()
        {
            InitializeComponent();
        }
    }
}
