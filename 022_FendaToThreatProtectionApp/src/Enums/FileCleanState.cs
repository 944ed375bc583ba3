/*
 * Outcome of a file check; Clean, the zero value, is the default.
 */
namespace FendaTo.ThreatProtectionApp.Enums
{
    public enum FileCleanState
    {
        Clean,
        Infected
    }
}
