/*
 * Message box description that also carries the text shown beside its checkbox.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogPropertiesWithCheckBox : DialogProperties
{
    public string CheckBoxText { get; init; } = string.Empty;
}
