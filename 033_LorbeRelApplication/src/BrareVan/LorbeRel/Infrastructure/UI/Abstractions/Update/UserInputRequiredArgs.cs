/*
 * Event data naming the action the user must take and its display text.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;

public class UserInputRequiredArgs : EventArgs
{
    public string Action { get; init; } = string.Empty;

    public string ActionText { get; init; } = string.Empty;
}
