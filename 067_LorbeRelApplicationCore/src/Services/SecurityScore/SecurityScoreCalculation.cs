/*
 * Computes the security score as the weighted percentage of available features that are enabled.
 * The score is recomputed every time a FeatureScoreChanged event is handled. The result is kept in
 * Score, passed to the app context, and sent to the UI thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class SecurityScoreCalculation : ISecurityScore, IEventHandler<FeatureScoreChanged>
{
    private readonly IEventFacade _eventFacade;
    private readonly IEnumerable<ISecurityFeature> _securityFeatures;
    private readonly IBridaLiaContext _appContext;

    public SecurityScoreCalculation(IEventFacade eventFacade, IEnumerable<ISecurityFeature> securityFeatures, IBridaLiaContext appContext)
    {
        _eventFacade = eventFacade;
        _securityFeatures = securityFeatures;
        _appContext = appContext;
    }

    public int Score { get; private set; } 

    public Task Handle(FeatureScoreChanged notification, CancellationToken cancellationToken)
    {
        return CalculateFeatureScore();
    }

    private async Task CalculateFeatureScore()
    {
        // All features are queried concurrently. Within each feature, availability is awaited
        // before the enabled state, and the enabled state is asked even when the feature is
        // unavailable.
        var items = await Task.WhenAll(_securityFeatures.Select(async x
            => (x, isAvailable: await x.IsAvailable(), isEnabled: await x.IsEnabled())));

        int numerator = items.Where(x => x.isAvailable && x.isEnabled).Sum(x => x.Item1.Weight);
        int denominator = items.Where(x => x.isAvailable).Sum(x => x.Item1.Weight);
        // Example: VPN (3) enabled, auto-connect (1) off, kill switch (1) on, dark web monitor
        // unavailable. That gives a numerator of 4, a denominator of 5 and a score of 80. Integer
        // division truncates, so 2 of 3 gives 66, and a zero denominator gives 0.
        Score = (denominator != 0) ? 100 * numerator / denominator : 0;

        _appContext.CurrentStateSecurityScore(Score);

        await _eventFacade.PublishOnUIThreadAsync(new SecurityScoreChangedMessage(Score), nameof(CalculateFeatureScore), 46);
    }
}
