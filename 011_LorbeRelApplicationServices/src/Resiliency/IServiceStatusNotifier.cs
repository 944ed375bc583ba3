/*
 * Contract that takes one ServiceStatusChangedArguments per call and returns a Task.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Application.Services.Resiliency;

public interface IServiceStatusNotifier
{
    Task Notify(ServiceStatusChangedArguments status);
}
