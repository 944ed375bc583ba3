/*
 * Holds one in-memory flag that tells whether an update was started from the deprecation flow; it
 * starts false and DeprecationUpdateChecker reads it.
 */
using LorbeRel.Core.Interfaces.Deprecation;

namespace LorbeRel.Application.Services.Updates;

public class DeprecatedUpdateStateProvider : IDeprecatedUpdateStateProvider
{
    private bool IsStarted { get; set; }

    public void SetNotStarted()
    {
        IsStarted = false;
    }

    public void SetStarted()
    {
        IsStarted = true;
    }

    public bool IsUpdateInitiatedFromDeprecation()
    {
        return IsStarted;
    }
}
