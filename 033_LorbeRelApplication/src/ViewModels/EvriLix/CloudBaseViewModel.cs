/*
 * Serves as an abstract Caliburn.Micro screen that holds an endpoint service and an event facade
 * for derived cloud view models to use.
 */
using Caliburn.Micro;
using LorbeRel.Application.Services.EvriLix;
using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.ViewModels.EvriLix;

public abstract class CloudBaseViewModel : Screen
{
    protected readonly IEvriLixEndpointService EvriLixEndpointService;
    protected readonly IEventFacade EventFacade;

    protected CloudBaseViewModel(IEvriLixEndpointService evriLixEndpointService, IEventFacade eventFacade)
    {
        EvriLixEndpointService = evriLixEndpointService;
        EventFacade = eventFacade;
    }
}
