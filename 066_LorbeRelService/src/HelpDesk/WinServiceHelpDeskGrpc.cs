/*
 * Serves help-desk requests over IPC. SendFeedback sends the feedback through HelpDeskManager and
 * then reports a summary of the result to a callback client found through pipe discovery.
 * CanSendFeedback just forwards to the manager and returns its answer.
 */
using Melranex.Communication.Ipc.Annotations;
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.ServiceProxy.HelpDesk;
using Melranex.Communication.Ipc.Discovery;

namespace LorbeRel.Service.HelpDesk
{
    public sealed class WinServiceHelpDeskGrpc : IHelpDeskGrpc, IGrpcService<IHelpDeskGrpc>
    {
        private readonly HelpDeskManager _helpDeskManager;
        private readonly PipeCaller<IHelpDeskEventCallbackGrpc> _client;

        public WinServiceHelpDeskGrpc(
            HelpDeskManager helpDeskManager,
            IPipeDiscovery pipeDiscovery)
        {
            _helpDeskManager = helpDeskManager;
            _client = pipeDiscovery.GetCaller<IHelpDeskEventCallbackGrpc>();
        }

        public async Task SendFeedback(FeedbackArgs args)
        {
            var success = await _helpDeskManager.SendFeedback(args);
            // Summarizes the request rather than echoing it. For example, two image attachments
            // and one other attachment give ImagesCount 2, and FilledFields
            // ["Email","Description"] becomes "Email,Description". Missing diagnostics settings
            // count as not including installed apps.
            var callbackArgs = new CallbackArgs
            {
                Success = success,
                BugReportIssueType = args.BugReportIssueType,
                SendDiagnosticsLogs = args.SendDiagnosticsLogs,
                IncludeInstalledApps = args.DiagnosticsSettings?.IncludeInstalledApps ?? false,
                ImagesCount = args.Attachments.Count(x => x.Type == AttachmentTypes.Image),
                FilledFields = string.Join(",", args.FilledFields)
            };
            // Sent after the manager returns, whether Success is true or false.
            await _client.InvokeFirst(client => client.OnCallback(callbackArgs));
        }

        public async Task<bool> CanSendFeedback(FeedbackFormTypes type)
        {
            return await _helpDeskManager.CanSendFeedbackAsync(type);
        }
    }
}
