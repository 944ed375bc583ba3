/*
 * Holds an emails count and a leaks count, which ToString renders as text such as
 * {"emails":1,"leaks":0}.
 */
namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public class DarkWebMonitorEnabledMetaState
{
    public int Emails { get; set; }
    public int Leaks { get; set; }

    public DarkWebMonitorEnabledMetaState(int emailsAddedCount, int activeBreachesCount)
    {
        Emails = emailsAddedCount;
        Leaks = activeBreachesCount;
    }

    /// <summary>
    /// Starts with one email and zero leaks.
    /// </summary>
    public DarkWebMonitorEnabledMetaState()
        : this(1, 0) { }

    public override string ToString()
    {
        return $"{{\"emails\":{Emails},\"leaks\":{Leaks}}}";
    }
}
