/*
 * Code-behind for this promo control; its constructor only loads the XAML content and adds no
 * other behavior.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.RestrictedLocation
{
    /// <summary>
    ///     Interaction logic for RestrictedLocationPromoView.xaml
    /// </summary>
    public partial class RestrictedLocationPromoView : UserControl
    {
        public RestrictedLocationPromoView()
        {
            InitializeComponent();
        }
    }
}
