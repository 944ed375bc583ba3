/*
 * Pair of counts, emails and leaks, that ToString writes as a small JSON object; the parameterless
 * constructor starts at one email and no leaks.
 */
namespace LorbeRel.Core.Models.DarkWebMonitor;
public class DarkWebMonitorEnabledMetaState
{
    public DarkWebMonitorEnabledMetaState(int emailsAddedCount, int activeBreachesCount)
    {
        this.Emails = emailsAddedCount;
        this.Leaks = activeBreachesCount;
    }

    public DarkWebMonitorEnabledMetaState()
        : this(1, 0)
    {
    }

    public int Emails { get; set; }
    public int Leaks { get; set; }

    /// <summary>
    /// Doubled braces emit literal braces, so Emails 2 and Leaks 3 give {"emails":2,"leaks":3}.
    /// </summary>
    public override string ToString()
    {
        return $"{{\"emails\":{Emails},\"leaks\":{Leaks}}}";
    }
}
