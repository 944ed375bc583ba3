using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Navigation.Dialog;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection.SpecificLocation;

/// <summary>
/// Opens the specific location modal and resolves to the location the user picks.
/// </summary>
public sealed class SpecificLocationChooser : ISpecificLocationChooser
{
    private readonly IDialogService _dialogService;
    private readonly SpecificLocationModalViewModel _modal;

    public SpecificLocationChooser(IDialogService dialogService, SpecificLocationModalViewModel modal)
    {
        _dialogService = dialogService;
        _modal = modal;
    }

    public async Task<SpecificLocationChoice?> Choose()
    {
        // The result is read from the shared modal once it closes, so it is whatever that modal
        // last held as ChosenLocation.
        await _dialogService.ShowModal(_modal);
        return _modal.ChosenLocation;
    }
}
