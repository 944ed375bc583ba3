/*
 * Checks a feature-configuration payload by feature name before it is accepted. For
 * "LibTelioConfig", the object is serialized to a JSON node and passed to the storage's Set, and
 * Set's result becomes the answer. For any other name, the payload is read as a custom-data
 * container and its questionnaires go to the questionnaire validator. A null payload counts as
 * valid.
 */
using System.Text.Json;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Model.Dto;
using BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;
using LorbeRel.Core.Models.FeatureConfig;
using LorbeRel.Core.Models.UserJourney;
using LorbeRel.FeatureConfig.AdditionalData.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig.AdditionalData;
using ICustomValidator = FeatureConfig.Core.Interfaces.ICustomValidator;

namespace LorbeRel.FeatureConfig.AdditionalData;

public class AdditionalDataConfigValidator : ICustomValidator
{
    private readonly IQuestionnaireValidator _questionnaireValidator;
    private readonly ILibTelioConfigStorage _libTelioConfigValidator;

    public AdditionalDataConfigValidator(IQuestionnaireValidator questionnaireValidator,
        ILibTelioConfigStorage libTelioConfigValidator)
    {
        _questionnaireValidator = questionnaireValidator;
        _libTelioConfigValidator = libTelioConfigValidator;
    }

    public bool Validate(object instance, string featureName)
    {
        if (instance is null)
        {
            return true;
        }

        return featureName switch
        {
            "LibTelioConfig" => _libTelioConfigValidator.Set(JsonSerializer.SerializeToNode(instance)),
            _ => ReadCustomData(instance) is { } c && QuestionnaireObjectValidates(c.Questionnaires)
        };
    }

    private static CustomDataContainer ReadCustomData(object instance)
        => instance.DeserializeProperty<FeatureConfigCustomDataContainerRoot>()?.CustomDataContainer;

    /// <summary>
    /// A null array fails here, so ProcessQuestionnaires is not called. A null container has
    /// already failed at the is { } pattern in the switch.
    /// </summary>
    private bool QuestionnaireObjectValidates(Questionnaire[] questionnaires)
        => questionnaires is not null && _questionnaireValidator.ProcessQuestionnaires(questionnaires);
}
