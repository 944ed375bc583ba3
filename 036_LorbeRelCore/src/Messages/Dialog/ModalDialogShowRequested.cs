namespace LorbeRel.Core.Messages.Dialog;

using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// Event that represents a request to show a modal dialog.
/// </summary>
/// <param name="dialogServiceEnum">The type of service that will handle the dialog.</param>
/// <param name="fromReference">The reference from which the dialog is being opened.</param>
/// <param name="customObject">The custom object to be passed to the dialog.</param>
public sealed class ModalDialogShowRequested(
    DialogService dialogServiceEnum,
   string fromReference = "",
   object customObject = null) : IEvent
{
    public DialogService DialogServiceEnum { get; } = dialogServiceEnum;
    /// <summary>
    /// Empty when the caller omits it; null only if passed explicitly.
    /// </summary>
    public string FromReference { get; } = fromReference;
    /// <summary>
    /// Untyped and null by default; receivers must cast it themselves.
    /// </summary>
    public object CustomObject { get; } = customObject;
}
