/*
 * Immutable event holding the clicked action's name and the confirmation dialog's result, both
 * fixed at construction.
 */
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

namespace LorbeRel.Application.Services.Notifications;

public sealed class UpdateInfoDialogClicked : IEvent
{
    public string ActionName { get; }
    public ConfirmationDialogResult Result { get; }

    public UpdateInfoDialogClicked(string actionName, ConfirmationDialogResult result)
    {
        ActionName = actionName;
        Result = result;
    }
}
