using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.ServiceProxy.HelpDesk;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Discovery;

namespace LorbeRel.Infrastructure.Windows.HelpDesk;

/// <summary>
/// The service's help desk, reached over its IHelpDeskGrpc pipe found by discovery: the service
/// sends the ticket and reports the outcome back through the app's IPC server, which serves
/// IHelpDeskEventCallbackGrpc here and raises it as FeedbackSent. With no service pipe found,
/// nothing is sent and CanSendFeedback answers false.
/// </summary>
public class HelpDeskRepository : IHelpDeskRepository, IHelpDeskEventCallbackGrpc, IGrpcService<IHelpDeskEventCallbackGrpc>
{
    private readonly PipeCaller<IHelpDeskGrpc> _client;

    public event EventHandler<bool>? FeedbackSent;

    public HelpDeskRepository(IPipeDiscovery pipeDiscovery)
    {
        _client = pipeDiscovery.GetCaller<IHelpDeskGrpc>();
    }

    public Task SendFeedback(FeedbackArgs args) => _client.InvokeFirst(c => c.SendFeedback(args));

    public Task<bool> CanSendFeedback(FeedbackFormTypes type) => _client.InvokeFirstOrDefault(c => c.CanSendFeedback(type), false);

    public Task OnCallback(CallbackArgs args)
    {
        FeedbackSent?.Invoke(this, args.Success);
        return Task.CompletedTask;
    }
}
