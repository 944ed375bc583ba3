/*
 * Stored state of the educational-message test: the assigned group name, whether group assignment
 * is pending, and whether the message was shown.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Application.UIServices.EducationalMessage;

[ConfigDto(Key = "local", Prefix = "EducationalMessage")]
public class EducationalMessageConfig
{
    public const string SectionKey = "EducationalMessage";

    public string? TestGroup { get; set; }

    public bool Pending { get; set; }

    public bool Shown { get; set; }
}
