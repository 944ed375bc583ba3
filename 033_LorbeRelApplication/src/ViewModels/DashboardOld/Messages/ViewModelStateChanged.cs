/*
 * MediatR UI notification that carries a Caliburn Screen instance as its payload.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.DashboardOld.Messages;

public record ViewModelStateChanged : INotification, IUiEvent
{
    public Caliburn.Micro.Screen ViewModel { get; set; }
}
