/*
 * Builds a help desk ticket from feedback arguments. Existing attachment files are opened as
 * streams, a diagnostics archive is added when asked for, and the tags are the feedback type plus
 * any bug issue type. Failures are logged and reported as false. A success records the send time
 * per form type in memory only, and CanSendFeedbackAsync compares against that time.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Liberation.Diagnostics.Diagnostics;
using Liberation.HelpDesk;
using Liberation.HelpDesk.Contracts;
using LorbeRel.Core.Models.HelpDesk;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service.HelpDesk
{
    /// <summary>
    /// Sends the app's feedback as a help desk ticket, with the attached files read from disk and,
    /// when the report asks for diagnostics, the diagnostics archive made with its settings. A
    /// form type that was sent successfully can be sent again only after an hour.
    /// </summary>
    public class HelpDeskManager(IHelpDeskClient helpDeskClient, LorbeRelDiagnostics diagnostics, ILogger<HelpDeskManager> logger)
    {
        private static readonly TimeSpan ResendInterval = TimeSpan.FromHours(1);
        private readonly ConcurrentDictionary<FeedbackFormTypes, DateTime> _lastSent = new();

        public async Task<bool> SendFeedback(FeedbackArgs args)
        {
            // Attachments whose file no longer exists are dropped without notice.
            var streams = args.Attachments
                .Where(attachment => File.Exists(attachment.Path))
                .Select(attachment => new Liberation.HelpDesk.Contracts.Attachment
                {
                    Name = attachment.Name,
                    Data = File.OpenRead(attachment.Path)
                })
                .ToList();

            try
            {
                // Both the flag and the settings are needed; the flag alone adds no archive.
                if (args.SendDiagnosticsLogs && args.DiagnosticsSettings != null)
                {
                    var archive = await diagnostics.CreateArchive(args.DiagnosticsSettings);
                    streams.Add(new Liberation.HelpDesk.Contracts.Attachment { Name = Path.GetFileName(archive), Data = File.OpenRead(archive) });
                }

                var request = new TicketRequest
                {
                    Subject = args.Subject,
                    Message = args.Message,
                    Name = args.Name,
                    Email = args.Email,
                    Attachments = streams,
                    Tags = args.BugReportIssueType is { } issueType
                        ? [args.FeedbackType.ToString(), issueType.ToString()]
                        : [args.FeedbackType.ToString()]
                };

                await helpDeskClient.SendTicket(request);
                // Recorded only after SendTicket returns, so a failed send does not block a retry.
                _lastSent[args.FeedbackType] = DateTime.UtcNow;
                return true;
            }
            catch (Exception e)
            {
                logger.LogError(e, "Failed to send feedback");
                return false;
            }
            finally
            {
                // Runs on success and failure alike and also closes the archive stream added
                // inside the try.
                streams.ForEach(attachment => attachment.Data.Dispose());
            }
        }

        public Task<bool> CanSendFeedbackAsync(FeedbackFormTypes type)
        {
            // No entry means never sent; otherwise an hour must have passed, so a form sent at
            // 10:00 UTC is refused at 10:59 and allowed from 11:00.
            var canSend = !_lastSent.TryGetValue(type, out var sentAt) || DateTime.UtcNow - sentAt >= ResendInterval;
            return Task.FromResult(canSend);
        }
    }
}
