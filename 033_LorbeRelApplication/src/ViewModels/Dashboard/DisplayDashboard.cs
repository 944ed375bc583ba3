/*
 * Carries no data; publishing an instance is itself the whole message.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Dashboard;

public class DisplayDashboard : IBaseEvent
{
}
