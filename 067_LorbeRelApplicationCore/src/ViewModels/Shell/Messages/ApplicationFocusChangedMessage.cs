using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Shell.Messages;

/// <summary>
/// A message to notify that the application's focus changed.
/// </summary>
public struct ApplicationFocusChangedMessage
{
    /// <summary>
    /// Indicates whether the application is focused.
    /// </summary>
    public bool IsFocused { get; }

    /// <summary>
    /// The item that was focused or unfocused, depending on <see cref="IsFocused"/>.
    /// </summary>
    public Screen ActiveItem { get; }

    /// <summary>
    /// Indicates whether the focus transfer was obstructed.
    /// </summary>
    public bool IsObstructed { get; }

    /// <summary>
    /// Constructs a new instance of <see cref="ApplicationFocusChangedMessage"/>.
    /// </summary>
    /// <param name="activeItem">The item that was focused or unfocused.</param>
    /// <param name="isObstructed">Indicates whether the focus transfer was obstructed.</param>
    /// <param name="isFocused">Indicates whether the app was focused.</param>
    public ApplicationFocusChangedMessage(Screen activeItem, bool isObstructed, bool isFocused = true)
    {
        // IsFocused defaults to true, so a caller that passes only the item and the obstruction
        // flag reports a gain of focus; a loss must pass false explicitly.
        IsFocused = isFocused;
        ActiveItem = activeItem;
        IsObstructed = isObstructed;
    }
}
