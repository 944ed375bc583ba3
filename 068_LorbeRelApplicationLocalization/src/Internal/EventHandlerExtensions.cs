using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.Localization.Internal;

/// <summary>
/// Event handler extensions.
/// </summary>
internal static class EventHandlerExtensions
{
    /// <summary>
    /// The raise event handler.
    /// </summary>
    /// <param name="eh">The event handler.</param>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The event arguments.</param>
    /// <param name="logger">The logger.</param>
    internal static void Raise(this EventHandler? eh, object sender, EventArgs e, Microsoft.Extensions.Logging.ILogger logger)
    {
        // Each handler is invoked on its own so that one that throws does not stop the rest. The
        // only caller checks for null first.
        IEnumerable<EventHandler> invocations = eh!.GetInvocations();

        foreach (EventHandler? invocation in invocations)
        {
            if (invocation != null)
            {
                // The exception is logged and the next handler still runs.
                try
                {
                    invocation(sender, e);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Failed to raise event handler on LanguageChanged");
                }
            }
        }
    }

    /// <summary>
    /// The invocations.
    /// </summary>
    /// <param name="eh">The event handler.</param>
    /// <returns>The result.</returns>
    private static IEnumerable<EventHandler> GetInvocations(this EventHandler eh) => eh.GetInvocationList().Cast<EventHandler>();
}
