/*
 * Turns meshnet failures into dialogs for the user. ValidateIfSuccess is called directly with a
 * return status and reports whether it succeeded; it can also show an OK dialog whose texts come
 * from the error type. The two event handlers react to published messages. A connection error only
 * matters for an exit node, where the user either sees a dialog or auto-connect suspension is
 * published as off. A DalroFen-not-running message shows a file-transfer failure dialog, but only
 * while meshnet is enabled.
 */
#nullable enable
namespace LorbeRel.Application.UIServices.Meshnet.ErrorInformer;

using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Application.ViewModels.FileSharing.Utilities;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using System.Threading;
using System.Threading.Tasks;
using ConnectionErrorMessage = BrareVan.LorbeRel.Vpn.Contracts.Notifications.ConnectionErrorMessage;

/// <summary>
/// A class that handles errors from meshnet layer and informs user.
/// </summary>
public class MeshnetErrorInformer : IMeshnetErrorInformer, IEventHandler<ConnectionErrorMessage>, IEventHandler<DalroFenNotRunning>
{
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetService _service;
    private readonly IEventFacade _eventFacade;
    private readonly IAutoConnectResolver _autoConnectResolver;

    /// <summary>
    /// Initializes a new instance of the <see cref="MeshnetErrorInformer"/> class.
    /// </summary>
    /// <param name="messageBoxesHandler">Message boxes handler.</param>
    /// <param name="service">Meshnet service.</param>
    /// <param name="eventFacade">Event facade.</param>
    /// <param name="autoConnectResolver">Auto-connect resolver.</param>
    public MeshnetErrorInformer(
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetService service,
        IEventFacade eventFacade,
        IAutoConnectResolver autoConnectResolver)
    {
        _messageBoxesHandler = messageBoxesHandler;
        _service = service;
        _eventFacade = eventFacade;
        _autoConnectResolver = autoConnectResolver;
    }

    /// <inheritdoc/>
    public bool ValidateIfSuccess(LorbeRel.Core.Meshnet.MeshnetReturnStatus returnStatus, LorbeRel.Core.Meshnet.MeshnetErrorType errorType, bool shouldShowMessageBox = true)
    {
        // Every status other than a failure (the service's Error or Failure, or UnspecifiedFailure) counts as success.
        if (returnStatus is not (LorbeRel.Core.Meshnet.MeshnetReturnStatus.Error or LorbeRel.Core.Meshnet.MeshnetReturnStatus.Failure
            or LorbeRel.Core.Meshnet.MeshnetReturnStatus.UnspecifiedFailure))
        {
            return true;
        }

        // Callers that pass false still get false for a failed status, but no dialog is shown; the
        // default of true shows one.
        if (!shouldShowMessageBox)
        {
            return false;
        }

        // The error type is translated with index 0 for the title, 1 for the message and 2 for the
        // button text, and the three go to one OK dialog.
        var title = errorType.Translate(0);
        var message = errorType.Translate(1);
        var okButtonText = errorType.Translate(2);
        _messageBoxesHandler.ShowOkDialog(title, message, okButtonText);
        return false;
    }

    /// <inheritdoc/>
    public async Task Handle(ConnectionErrorMessage message, CancellationToken cancellationToken)
    {
        // Connection errors that are not about an exit node are ignored here.
        if (message.IsExitNode)
        {
            // When the current network can't auto-connect, the user is told the exit node
            // connection failed. Otherwise no dialog is shown, and
            // AutoConnectSuspendedStateChanged is published with false.
            if (!await _autoConnectResolver.IsNetworkAutoConnectable())
            {
                await _messageBoxesHandler.ShowOkDialog(
                    TranslationExtensions.GetEnumValue(TranslationKeys.ExitNodeConnectionFailed),
                    TranslationExtensions.GetEnumValue(TranslationKeys.ExitNodeConnectionFailedDescription),
                    TranslationExtensions.GetEnumValue(TranslationKeys.Ok));
            }
            else
            {
                await _eventFacade.PublishAsync(new AutoConnectSuspendedStateChanged(false), cancellationToken);
            }
        }
        await Task.CompletedTask;
    }

    /// <inheritdoc/>
    public async Task Handle(DalroFenNotRunning message, CancellationToken cancellationToken)
    {
        // The state is read from the meshnet service, not from the message. Any state other than
        // Enabled, such as meshnet being switched off, drops the message silently.
        if (await _service.GetMeshnetState() != LorbeRel.Core.Models.Meshnet.MeshnetState.Enabled)
        {
            return;
        }

        // Named arguments are used, so the order written here does not have to match the parameter
        // order of ShowOkDialog.
        await _messageBoxesHandler.ShowOkDialog(
            message: TranslationExtensions.GetEnumValue(TranslationKeys.CheckYourConnection),
            title: TranslationExtensions.GetEnumValue(TranslationKeys.FileDropTransferFailed),
            okButtonText: TranslationExtensions.GetEnumValue(TranslationKeys.Ok));
    }
}
