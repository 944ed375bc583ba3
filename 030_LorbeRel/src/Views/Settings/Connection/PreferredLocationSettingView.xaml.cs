/*
 * Code-behind that forwards five list selection changes and two mode buttons to the
 * PreferredLocationSettingViewModel, awaiting each call. The selection changes are passed on with
 * their SelectionChangedEventArgs unchanged. The view itself keeps no state.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Settings.Connection;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// The view of PreferredLocationSettingViewModel; bound by Caliburn.Micro convention. Its lists hand
    /// their selection changes to the model, and the Automatic/Manual buttons toggle the server selection.
    /// </summary>
    public partial class PreferredLocationSettingView : UserControl
    {
        public PreferredLocationSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cast on each use, so it follows a replaced DataContext. A DataContext of any other type
        /// throws when a handler runs.
        /// </summary>
        private PreferredLocationSettingViewModel Model => (PreferredLocationSettingViewModel)DataContext;

        private async void GroupChanged(object sender, SelectionChangedEventArgs e) => await Model.GroupChanged(e);

        private async void SelectedCountryChanged(object sender, SelectionChangedEventArgs e) => await Model.SelectedCountryChanged(e);

        private async void SelectedCityChanged(object sender, SelectionChangedEventArgs e) => await Model.SelectedCityChanged(e);

        private async void SelectedDedicatedIpChanged(object sender, SelectionChangedEventArgs e) => await Model.SelectedDedicatedIpChanged(e);

        private async void SelectedDedicatedServerChanged(object sender, SelectionChangedEventArgs e) => await Model.SelectedDedicatedServerChanged(e);

        /// <summary>
        /// Both buttons call the same toggle, differing only in the choice type: Automatic or
        /// Manual.
        /// </summary>
        private async void Automatic_Click(object sender, RoutedEventArgs e) => await Model.ToggleServerSelection(PreferredLocationChoiceType.Automatic);

        private async void Manual_Click(object sender, RoutedEventArgs e) => await Model.ToggleServerSelection(PreferredLocationChoiceType.Manual);
    }
}
