/*
 * Checks whether surveys are enabled and fetches their SurveyConfig, which may be null; both calls
 * require a CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface ISurveysFeatureConfig
{
    Task<bool> IsSurveysFeatureEnabled(CancellationToken ct);

    Task<SurveyConfig?> GetSurveysConfig(CancellationToken ct);
}
