using System;
using System.Threading.Tasks;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

/// <summary>
/// A module's view shown in the dialog zone; the view can ask to close and can veto a close.
/// </summary>
public class DialogZoneViewDecorator(FrameworkElement content, DialogProperties properties)
    : ViewDecorator<DialogProperties>(content, properties)
{
    public event Func<object, EventArgs, Task>? RequestClose;

    public Task Close() => RequestClose?.Invoke(this, EventArgs.Empty) ?? Task.CompletedTask;

    public virtual Task OnInteraction(DialogArgs args) => Task.CompletedTask;

    public virtual Task<bool> CanClose(DialogArgs args) => Task.FromResult(true);
}
