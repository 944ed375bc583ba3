using Caliburn.Micro;

namespace BrareVan.LorbeRel.Security.UI.DataConsent.ViewModels;

/// <summary>
/// The data consent section of the general settings screen (GeneralSettingsViewModel.DataConsent).
/// </summary>
public class DataConsentSettingsViewModel : Screen
{
}
