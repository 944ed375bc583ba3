/*
 * Runs the educational-message A/B test: it assigns this install a group once, records the group
 * in the analytics context, and for groups A and B shows a confirmation dialog a single time. A
 * group is taken from the test config only when the first-launch handler left the pending flag set
 * and no group is stored yet, so installs without that flag stay in no group. Any failure is
 * logged and answered with false.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.AbTesting;
using BrareVan.LorbeRel.AbTesting.Models;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Application.UIServices.EducationalMessage;

public sealed class EducationalMessageService : IEducationalMessageService
{
    private const string TestGroupFormatString = "educationalMessage:{0}";

    private readonly IEducationalMessageConfigStore _config;
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTests;
    private readonly IAnalyticsTestingManager _analyticsTestingManager;
    private readonly IDialogService _dialogService;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly ICommandFactory _commandFactory;
    private readonly ILogger<EducationalMessageService> _logger;

    public EducationalMessageService(
        IEducationalMessageConfigStore config,
        IOptionsMonitor<AbTestsFeatureConfig> abTests,
        IAnalyticsTestingManager analyticsTestingManager,
        IDialogService dialogService,
        IBridaLiaAnalytics analytics,
        ICommandFactory commandFactory,
        ILogger<EducationalMessageService> logger)
    {
        _config = config;
        _abTests = abTests;
        _analyticsTestingManager = analyticsTestingManager;
        _dialogService = dialogService;
        _analytics = analytics;
        _commandFactory = commandFactory;
        _logger = logger;
    }

    /// <summary>
    /// Returns true only when the dialog was shown and not accepted; a disabled test, an already
    /// shown message, a group outside A and B, or any exception all give false.
    /// </summary>
    public async Task<bool> ShouldStayConnected()
    {
        try
        {
            if (!_abTests.CurrentValue.IsEducationalMessageTestEnabled
                || await _config.GetShown())
            {
                return false;
            }

            AbGroup group = await GetGroup();
            AddToContext(group);

            if (group is not (AbGroup.A or AbGroup.B))
            {
                return false;
            }

            // Shown is stored before the dialog opens, so the message is not offered again even if
            // the dialog throws.
            await _config.SetShown(true);

            return await _dialogService.ShowCustomConfirmationDialog(
                new EducationalMessageViewModel(_analytics, _commandFactory, group)) != ConfirmationDialogResult.Accept;
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to show educational message");
            return false;
        }
    }

    private async Task<AbGroup> GetGroup()
    {
        if (!_abTests.CurrentValue.IsEducationalMessageTestEnabled)
        {
            return AbGroup.None;
        }

        // Assignment happens once: with Pending true and TestGroup empty, the configured group's
        // name, such as "B", is stored and Pending is cleared; later calls just read "B".
        if (await _config.GetPending()
            && string.IsNullOrEmpty(await _config.GetTestGroup()))
        {
            await _config.SetTestGroup(_abTests.CurrentValue.GetEducationalMessageTestGroup().ToString());
            await _config.SetPending(false);
        }

        // Parses ignoring case; a null, empty or unknown stored name yields None.
        return Enum.TryParse(await _config.GetTestGroup(), true, out AbGroup group)
                   ? group
                   : AbGroup.None;
    }

    private void AddToContext(AbGroup group)
    {
        // Any group other than None is added, including groups that get no dialog; for example, A
        // becomes "educationalMessage:A".
        if (group != AbGroup.None)
        {
            _analyticsTestingManager.AddGroupToContext(string.Format(TestGroupFormatString, group));
        }
    }
}
