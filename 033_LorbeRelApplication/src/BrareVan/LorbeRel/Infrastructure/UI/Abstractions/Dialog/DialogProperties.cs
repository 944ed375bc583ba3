/*
 * Describes a message box: title, message, three buttons, a size flag and an analytics name. Each
 * button defaults to its own new DialogButton with empty content and no callback, so an unset
 * button is never null.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogProperties
{
    public string Title { get; init; } = string.Empty;

    public string Message { get; init; } = string.Empty;

    public DialogButton YesButton { get; init; } = new();

    public DialogButton NoButton { get; init; } = new();

    public DialogButton CancelButton { get; init; } = new();

    public bool IsLarge { get; init; }

    public string AnalyticsName { get; init; } = string.Empty;

    /// <summary>
    /// Returning false keeps the dialog open.
    /// </summary>
    public Func<Task<bool>>? CloseCallback { get; init; }
}
