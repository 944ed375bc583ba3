using CommunityToolkit.Mvvm.ComponentModel;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

/// <summary>
/// Whether a security suite card is shown.
/// </summary>
public partial class SecuritySuiteZoneViewState : ObservableObject
{
    private bool _available;

    public bool Available
    {
        get => _available;
        set => SetProperty(ref _available, value);
    }
}
