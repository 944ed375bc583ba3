/*
 * Holds whether the user's last intent was to connect, under ConnectionIntent.
 */
namespace LorbeRel.Core.Models.Settings;

public class ConnectionIntentConfig
{
    public const string SectionKey = "ConnectionIntent";

    public bool LastUserIntentWasToConnect { get; set; }
}
