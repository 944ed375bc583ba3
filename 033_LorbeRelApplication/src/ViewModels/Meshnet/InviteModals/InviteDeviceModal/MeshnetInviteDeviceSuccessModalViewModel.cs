/*
 * Backs the confirmation modal shown after an invite succeeds: it holds the invited email for
 * display, and on Close it logs a user journey event and then closes itself.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Application.ViewModels.Meshnet.InviteModals.InviteDeviceModal;

public class MeshnetInviteDeviceSuccessModalViewModel : Caliburn.Micro.Screen
{
    private string _email;
    private readonly ILogger<MeshnetInviteDeviceSuccessModalViewModel> _logger;
    public MeshnetInviteDeviceSuccessModalViewModel(string email, ILogger<MeshnetInviteDeviceSuccessModalViewModel> logger)
    {
        Email = email;
        _logger = logger;
    }

    public string Email
    {
        get => _email;
        set
        {
            if (string.Equals(_email, value, System.StringComparison.Ordinal))
            {
                return;
            }
            _email = value;
            NotifyOfPropertyChange(nameof(Email));
        }
    }

    /// <summary>
    /// The log entry is written before TryCloseAsync runs, so it is recorded even if the close is
    /// not carried out.
    /// </summary>
    public async Task Close()
    {
        _logger.LogUserJourneyEvent("MeshnetInvitationSentCloseButtonClicked");
        await TryCloseAsync();
    }
}
