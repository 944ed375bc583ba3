/*
 * Carries an optional questionnaire array, left null when not set.
 */
using LorbeRel.Core.Models.UserJourney;

namespace LorbeRel.Core.Models.FeatureConfig;

public class CustomDataContainer
{
    public Questionnaire[]? Questionnaires { get; set; }
}
