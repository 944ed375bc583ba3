/*
 * One pause choice: a length in minutes, a label key and an automation id; ToString returns
 * GetEnumValue's text for the label key.
 */
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connected;

public sealed record PauseOption(int Minutes, TranslationKeys LabelKey, string AutomationId)
{
    public override string ToString() => LabelKey.GetEnumValue();
}
