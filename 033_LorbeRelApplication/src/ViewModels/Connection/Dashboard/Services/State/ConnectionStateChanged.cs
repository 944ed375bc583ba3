/*
 * Payload-free event published after the service's State changes; handlers read State to see the
 * new value.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State
{
    public class ConnectionStateChanged : IBaseEvent
    {
    }
}
