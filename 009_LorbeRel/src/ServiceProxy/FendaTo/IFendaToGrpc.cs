/*
 * Declares two asynchronous operations, each taking a flag and returning a boolean.
 */
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.FendaTo;

public interface IFendaToGrpc
{
    Task<bool> ToggleEventSend(bool doSentEvents);
    Task<bool> SetOptInService(bool sendEvents);
}
