using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LorbeRel.Application.ViewModels.ThreatProtection.Cards;
using Melranex.UI.Controls.Controls.Buttons;

namespace LorbeRel.Views.ThreatProtection.Cards
{
    /// <summary>
    /// Interaction logic for WebProtectionCardView.xaml
    /// </summary>
    public partial class WebProtectionCardView : UserControl
    {
        /// <summary>
        /// The view of WebProtectionCardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public WebProtectionCardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A pause entry picked from the list, as the card's drop-down button reports it: the view model pauses for
        /// its minutes (Pause), or turns protection off for the entry without an end (0).
        /// </summary>
        private async void PauseEntryClicked(object sender, RoutedEventArgs e) =>
            await ((WebProtectionCardViewModel)DataContext).OnItemClicked(
                new ItemClickedRoutedEventArgs(ButtonBase.ClickEvent, ((FrameworkElement)sender).DataContext));

        /// <summary>
        /// The box shows the card's Enabled; its click turns the feature off when it is on, on otherwise.
        /// </summary>
        private async void EnabledClicked(object sender, RoutedEventArgs e)
        {
            var card = (WebProtectionCardViewModel)DataContext;
            await (card.Enabled ? card.TurnOff() : card.TurnOn());
        }
    }
}
