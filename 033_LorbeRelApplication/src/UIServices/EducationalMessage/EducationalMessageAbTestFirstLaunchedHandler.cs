/*
 * On the app's first launch, marks the educational-message test as pending in the config store,
 * but only if that A/B test is enabled at that moment. The pending flag is what later lets the
 * message service assign this install a test group.
 */
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.AbTesting.Models;
using LorbeRel.Core.Models.Notifications.Other;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.EducationalMessage;

public sealed class EducationalMessageAbTestFirstLaunchedHandler : IEventHandler<AppFirstLaunched>
{
    private readonly IEducationalMessageConfigStore _config;
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTests;

    public EducationalMessageAbTestFirstLaunchedHandler(
        IEducationalMessageConfigStore config,
        IOptionsMonitor<AbTestsFeatureConfig> abTests)
    {
        _config = config;
        _abTests = abTests;
    }

    public Task Handle(AppFirstLaunched message, CancellationToken token)
    {
        if (!_abTests.CurrentValue.IsEducationalMessageTestEnabled)
        {
            return Task.CompletedTask;
        }

        return _config.SetPending(true);
    }
}
