using System.Windows.Controls;

namespace LorbeRel.Views.LanguageControl
{
    /// <summary>
    /// Interaction logic for LanguageButtonView.xaml
    /// </summary>
    public partial class LanguageButtonView : UserControl
    {
        /// <summary>
        /// The view of LanguageButtonViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public LanguageButtonView()
        {
            InitializeComponent();
        }
    }
}
