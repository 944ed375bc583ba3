/*
 * Declares one asynchronous callback that receives a CallbackArgs value and returns no result.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.HelpDesk;

namespace LorbeRel.ServiceProxy.HelpDesk;

public interface IHelpDeskEventCallbackGrpc
{
    Task OnCallback(CallbackArgs vpnStateChangedArgs);
}
