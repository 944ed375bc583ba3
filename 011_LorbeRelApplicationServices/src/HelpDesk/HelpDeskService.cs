/*
 * Turns a bug report from the app form into FeedbackArgs and passes it to the help-desk
 * repository, which does the sending. The message body is plain text built from the issue type,
 * the description and any question-and-answer pairs. Name and email come from the current user,
 * and diagnostics collection is pointed at four folders around the application. The repository's
 * FeedbackSent event is re-raised as this service's own event, so subscribers see each result the
 * repository reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.BugReport;
using LorbeRel.Application.ViewModels.BugReport.BugDetails;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.HelpDesk;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Shared;
using Liberation.Configuration;
using Liberation.Diagnostics.Core;
using LorbeRel.Application.ViewModels.UserFeedback.Form.Modal;

namespace LorbeRel.Application.Services.HelpDesk
{
    public class HelpDeskService : IHelpDeskService
    {
        /// <summary>
        /// This folder is looked for beside the entry assembly's directory, not inside it.
        /// </summary>
        private const string ThreatProtectionAppFolderName = "DraviRel ThreatProtection";

        private readonly ILogger<HelpDeskService> _logger;
        private readonly IHelpDeskRepository _helpDeskRepository;
        private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
        private readonly ICurrentUser _currentUser;

        public event EventHandler<bool>? FeedbackSent;

        public HelpDeskService(
            IHelpDeskRepository helpDeskRepository,
            ICurrentUser currentUser,
            ISandboxAssembliesCacheProvider assembliesCacheProvider,
            ILogger<HelpDeskService> logger)
        {
            _helpDeskRepository = helpDeskRepository;
            // Forwards each repository result unchanged, keeping the repository as sender. Nothing
            // is raised when there are no subscribers.
            _helpDeskRepository.FeedbackSent += (sender, e) =>
            {
                FeedbackSent?.Invoke(sender, e);
            };

            _currentUser = currentUser;
            _assembliesCacheProvider = assembliesCacheProvider;
            _logger = logger;
        }

        public async Task SendBugReport(BugReportArgs args)
        {
            _logger.LogInformation("Sending bug report from app");

            var feedbackArgs = new FeedbackArgs
            {
                FeedbackType = FeedbackFormTypes.BugReport,
                BugReportIssueType = args.IssueType,
                Name = _currentUser.User.Name,
                Email = _currentUser.User.Email,
                Subject = "Report a problem",
                Message = GenerateReportMessageText(args),
                FilledFields = new List<string> { nameof(BugReportFormViewModel.IssueDescription) },
                Attachments = args.Attachments,
                SendDiagnosticsLogs = args.SendDiagnosticsLogs,
                DiagnosticsSettings = new DiagnosticsSettings
                {
                    IncludeInstalledApps = args.IncludeInstalledApps,
                    SettingsBasePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    EnumerateSubFolders = true,
                    FoldersPaths = new[]
                    {
                        _assembliesCacheProvider.EntryAssemblyDirectory(),
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel"),
                        ApplicationPaths.LocalAppData,
                        Path.Combine(Directory.GetParent(_assembliesCacheProvider.EntryAssemblyDirectory()).FullName, ThreatProtectionAppFolderName),
                    }
                },
            };

            await _helpDeskRepository.SendFeedback(feedbackArgs);
        }

        /// <summary>
        /// For issue type X, description D and one question Q answered " A ", the lines are: What's
        /// wrong: followed by the translated X, a blank line, the prompt, D, a blank line, Q, then
        /// A. Each line ends with Environment.NewLine.
        /// </summary>
        private static string GenerateReportMessageText(BugReportArgs args)
        {
            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine($"What's wrong: {args.IssueType.Translate()}");
            messageBuilder.AppendLine();
            messageBuilder.AppendLine("Describe the problem in more detail:");
            messageBuilder.AppendLine(args.IssueDescription);
            if (!args.Questions.IsNullOrEmpty())
            {
                foreach (var question in args.Questions)
                {
                    messageBuilder.AppendLine();
                    messageBuilder.AppendLine(question.Question);
                    // Only answers are trimmed; questions and the description go in as given.
                    messageBuilder.AppendLine(question.Answer.Trim());
                }
            }

            return messageBuilder.ToString();
        }

        public async Task<bool> CanSendFeedback(FeedbackFormTypes type)
        {
            // Delegates entirely to the repository.
            return await _helpDeskRepository.CanSendFeedback(type);
        }
    }
}
