using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Survey state of the "Surveys" section, kept as the text the survey engine writes.
/// </summary>
[ConfigDto(Key = "local", Prefix = "Surveys")]
public class SurveyStateConfig
{
    public string State { get; set; }
}
