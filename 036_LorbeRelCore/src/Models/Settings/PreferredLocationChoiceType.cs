/*
 * Whether the preferred location is chosen automatically (0) or manually (1).
 */
namespace LorbeRel.Core.Models.Settings;
public enum PreferredLocationChoiceType
{
    Automatic,
    Manual
}
