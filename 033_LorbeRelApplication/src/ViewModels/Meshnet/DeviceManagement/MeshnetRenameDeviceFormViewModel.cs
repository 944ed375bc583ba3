/*
 * The dialog starts from the device's current nickname, or an empty string when it has none.
 * Editing the nickname clears any shown error, and setting ErrorMessage notifies HasError along
 * with itself. On the primary button, validation runs first, then the local or peer rename, then a
 * rename event, a service refresh and finally the base handler. Each refusal returns early, before
 * the base handler runs.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;

namespace LorbeRel.Application.ViewModels.Meshnet.DeviceManagement;

/// <summary>
/// The rename dialog of one device. The primary button checks the nickname, renames this device or
/// the peer through the repository and refreshes the device list; a refused nickname or a failed
/// rename keeps the dialog open with the message.
/// </summary>
public class MeshnetRenameDeviceFormViewModel : BaseMessageBoxViewModel
{
    private readonly MeshnetDeviceModel _device;
    private readonly IEventFacade _eventFacade;
    private readonly IDeviceNicknameValidator _nicknameValidator;
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IMeshnetServiceRefresher _meshnetRefresher;
    private readonly ILogger<MeshnetRenameDeviceFormViewModel> _logger;
    private string _nickname;
    private string _errorMessage = string.Empty;

    public MeshnetRenameDeviceFormViewModel(
        MeshnetDeviceModel device,
        IEventFacade eventFacade,
        IDeviceNicknameValidator nicknameValidator,
        IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetServiceRefresher meshnetRefresher,
        ILogger<MeshnetRenameDeviceFormViewModel> logger)
    {
        _device = device;
        _eventFacade = eventFacade;
        _nicknameValidator = nicknameValidator;
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _meshnetRefresher = meshnetRefresher;
        _logger = logger;
        _nickname = device.Nickname ?? string.Empty;
    }

    public MeshnetDeviceModel Device => _device;

    public string Nickname
    {
        get => _nickname;
        set
        {
            if (_nickname == value)
            {
                return;
            }

            _nickname = value;
            NotifyOfPropertyChange();
            // Typing after a refusal clears the message, so HasError turns false until the next
            // attempt.
            ErrorMessage = string.Empty;
        }
    }

    /// <summary>
    /// Why the last attempt was refused; empty when there is nothing to show.
    /// </summary>
    public string ErrorMessage
    {
        get => _errorMessage;
        private set
        {
            if (_errorMessage == value)
            {
                return;
            }

            _errorMessage = value;
            NotifyOfPropertyChange();
            // HasError is derived from ErrorMessage, so its change has to be announced here as
            // well.
            NotifyOfPropertyChange(nameof(HasError));
        }
    }

    public bool HasError => !string.IsNullOrEmpty(ErrorMessage);

    public override async Task OnPrimaryButtonClicked()
    {
        var error = await _nicknameValidator.GetError(Nickname);
        // Any value other than None stops here with its translated text; the repository is not
        // called and nothing is logged.
        if (error != NicknameValidationError.None)
        {
            ErrorMessage = error.GetTranslatedMessage();
            return;
        }

        _logger.LogUserJourneyEvent("MeshnetRenameDeviceSaveClicked");
        // The local device is renamed with the nickname alone, while a peer is addressed by its
        // identifier.
        var result = _device.IsLocal
            ? await _meshnetDeviceRepository.RenameYourMachine(Nickname)
            : await _meshnetDeviceRepository.RenamePeerMachine(_device.Identifier, Nickname);

        // Any status other than Success is logged and its error text is shown as returned.
        if (result.Status != MeshnetReturnStatus.Success)
        {
            _logger.LogError("Renaming meshnet device failed: {Error}", result.Error);
            ErrorMessage = result.Error;
            return;
        }

        // Published with the device's MagicDns value, before the refresh.
        await _eventFacade.PublishAsync(new MeshnetDeviceRenamed(_device.MagicDns));
        await _meshnetRefresher.Refresh();
        // Reached only after a successful rename, so the base primary action runs only on success.
        await base.OnPrimaryButtonClicked();
    }
}
