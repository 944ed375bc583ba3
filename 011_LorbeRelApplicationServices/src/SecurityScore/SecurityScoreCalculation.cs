/*
 * Recalculates the security score as a weighted percentage each time FeatureScoreChanged is
 * handled, which the feature classes publish when their state may have changed. Each injected
 * feature reports whether it is available and enabled. The result is stored in Score, passed to
 * the app context and published to the UI as SecurityScoreChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Messages.SecurityScore;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.Services.SecurityScore
{
    public class SecurityScoreCalculation : ISecurityScore, BrareVan.Communication.InProcess.IEventHandler<FeatureScoreChanged>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IEnumerable<ISecurityFeature> _securityFeatures;
        private readonly IBridaLiaContext _appContext;
        private readonly ICurrentUser _currentUser;

        public int Score { get; private set; }

        public SecurityScoreCalculation(IEventFacade eventFacade, IEnumerable<ISecurityFeature> securityFeatures,
            IBridaLiaContext appContext, ICurrentUser currentUser)
        {
            _eventFacade = eventFacade;
            _securityFeatures = securityFeatures;
            _appContext = appContext;
            _currentUser = currentUser;
        }

        public Task Handle(FeatureScoreChanged notification, CancellationToken cancellationToken)
        {
            return CalculateFeatureScore();
        }

        private async Task CalculateFeatureScore()
        {
            // When no user is logged in, the previous Score is kept and nothing is published.
            if (!_currentUser.IsLoggedIn()) return;

            // All features are queried concurrently, and within one feature IsAvailable is awaited
            // before IsEnabled.
            var features = await Task.WhenAll(_securityFeatures.Select(async x =>
                (Feature: x, IsAvailable: await x.IsAvailable(), IsEnabled: await x.IsEnabled())));

            var weightedPoints =
                features.Where(x => x.IsAvailable && x.IsEnabled).Sum(x => x.Feature.Weight);
            var maxWeightedPoints = features.Where(x => x.IsAvailable).Sum(x => x.Feature.Weight);
            
            // Integer division truncates: with VPN (8) and file protection (3) available and only
            // the VPN on, 100*8/11 = 72. With nothing available the score is 0.
            Score = maxWeightedPoints != 0 ? 100 * weightedPoints / maxWeightedPoints : 0;
            _appContext.CurrentStateSecurityScore(Score);
            
            await _eventFacade.PublishOnUIThreadAsync(new SecurityScoreChanged(Score));
        }
    }
}
