/*
 * Readonly struct UI event carrying whether the application is busy; a default instance reads
 * false.
 */
namespace LorbeRel.Core.Messages.Application;

using LorbeRel.Core.Interfaces.Messaging;

public readonly struct AppBusyChanged(bool isBusy) : IUiEvent
{
    public bool IsBusy { get; } = isBusy;
}
