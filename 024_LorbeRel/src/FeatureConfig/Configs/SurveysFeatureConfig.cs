/*
 * Reads survey settings from two distinct keys. The "SurveysEnabled" flag comes through the base
 * IsEnabled helper, and the "Surveys" object comes through IFeatureConfig.GetValue.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.FeatureConfig.Configs;

public class SurveysFeatureConfig : FeatureConfigBase, ISurveysFeatureConfig
{
    private const string SURVEY_FEATURE_CONFIG_KEY = "Surveys";

    private readonly IFeatureConfig _featureConfig;

    public SurveysFeatureConfig(IFeatureConfig featureConfig) : base(featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public async Task<bool> IsSurveysFeatureEnabled(CancellationToken ct) => await IsEnabled("SurveysEnabled", ct, false);

    /// <summary>
    /// Passes null as the defaultValue, so a null SurveyConfig is a possible result that callers
    /// must handle.
    /// </summary>
    public Task<SurveyConfig> GetSurveysConfig(CancellationToken ct) => _featureConfig.GetValue(SURVEY_FEATURE_CONFIG_KEY, ct, defaultValue: (SurveyConfig)null);
}
