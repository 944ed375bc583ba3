/*
 * Sends in-app bug reports to the help-desk repository and relays the repository's FeedbackSent
 * event. SendBugReport joins the report answers and the current user's name and e-mail into one
 * feedback request. It also attaches diagnostics settings that name the folders to collect, and it
 * records which free-text answers were filled in.
 */
using Liberation.Configuration;
using System.Collections.Generic;
using Liberation.Diagnostics.Core;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Core.Models.Users;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using System.Threading.Tasks;
using System.IO;
using System;

namespace LorbeRel.Application.Core.Services.HelpDesk
{
    public class HelpDeskService : IHelpDeskService
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        private readonly IHelpDeskRepository _helpDeskRepository;
        private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
        private readonly CurrentUser _currentUser;

        public event EventHandler<bool> FeedbackSent;

        public HelpDeskService(IHelpDeskRepository helpDeskRepository, CurrentUser currentUser, ISandboxAssembliesCacheProvider assembliesCacheProvider)
        {
            _helpDeskRepository = helpDeskRepository;
            // The result is relayed with the repository's sender unchanged. The handler is
            // attached once for each service instance.
            _helpDeskRepository.FeedbackSent += (sender, e) =>
            {
                FeedbackSent?.Invoke(sender, e);
            };
            _currentUser = currentUser;
            _assembliesCacheProvider = assembliesCacheProvider;
        }

        public async Task SendBugReport(BugReportArgs args)
        {
            _log.Info("Sending bug report from app");

            // The message is a verbatim string, so its line breaks and the leading spaces of its
            // continuation lines become part of the text that is sent. Diagnostics cover the entry
            // assembly's folder and the LorbeRel folders under common and local application data,
            // including their subfolders. Local application data is also used as the settings base
            // path.
            FeedbackArgs feedbackArgs = new FeedbackArgs()
            {
                FeedbackType = FeedbackFormTypes.BugReport,
                BugReportIssueType = args.IssueType,
                Name = _currentUser.User().Name,
                Email = _currentUser.User().Email,
                Subject = "Report a problem",
                Message = $@"Type: {args.IssueType.GetDescription()}
                        What exactly went wrong?: {args.ProblemInputValue}
                        What steps did you take before it went wrong?: {args.HowToReproduceInputValue}
                        How did you expect it to work?: {args.WhatShouldHappenInputValue}",
                Attachments = args.Attachments,
                SendDiagnosticsLogs = args.SendDiagnosticsLogs,
                DiagnosticsSettings = new DiagnosticsSettings
                {
                    IncludeInstalledApps = args.IncludeInstalledApps,
                    SettingsBasePath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    EnumerateSubFolders = true,
                    FoldersPaths = new[] 
                    {
                        _assembliesCacheProvider.EntryAssemblyDirectory(),
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel"),
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel")
                    }
                }
            };

            // nameof yields the literal property names. For example, if only the problem and
            // expected-behaviour answers are filled, the list is ProblemInputValue and
            // WhatShouldHappenInputValue. Answers that contain only whitespace count as empty.
            var filledFields = new List<string>();

            if (!args.ProblemInputValue.IsNullOrWhiteSpace())
            {
                filledFields.Add(nameof(args.ProblemInputValue));
            }

            if (!args.HowToReproduceInputValue.IsNullOrWhiteSpace())
            {
                filledFields.Add(nameof(args.HowToReproduceInputValue));
            }

            if (!args.WhatShouldHappenInputValue.IsNullOrWhiteSpace())
            {
                filledFields.Add(nameof(args.WhatShouldHappenInputValue));
            }

            feedbackArgs.FilledFields = filledFields;

            await _helpDeskRepository.SendFeedback(feedbackArgs);
        }

        public async Task<bool> CanSendFeedback(FeedbackFormTypes type)
        {
            return await _helpDeskRepository.CanSendFeedback(FeedbackFormTypes.BugReport);
        }
    }
}
