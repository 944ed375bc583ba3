using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Settings;

/// <summary>
/// Takes the action name first, then the dialog result; both are read-only.
/// </summary>
public sealed class UpdateInfoDialogClicked(string actionName, ConfirmationDialogResult result) : IEvent
{
    /// <summary>
    /// Result is of type ConfirmationDialogResult from the UI abstractions.
    /// </summary>
    public ConfirmationDialogResult Result { get; } = result;
    public string ActionName { get; } = actionName;
}
