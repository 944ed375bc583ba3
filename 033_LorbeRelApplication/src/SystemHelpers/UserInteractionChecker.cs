/*
 * Treats a call as a UI click only when no frame of the current call stack has the given method
 * name.
 */
using System.Diagnostics;
using System.Linq;

namespace LorbeRel.Application.SystemHelpers;

public static class UserInteractionChecker
{
    public static bool IsUiClick(string methodName)
    {
        var stack = new StackTrace();
        return !stack.GetFrames().Any(f => f.GetMethod()?.Name == methodName);
    }
}
