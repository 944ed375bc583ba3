using System;

namespace LorbeRel.Service.Meshnet;

/// <summary>
/// A Windows Firewall rule blocked the file-sharing listener: reported with how many rules were
/// removed, whether a block was still found afterwards and the removal errors.
/// </summary>
public class LorbeRelFirewallBlockingRulesMonitoringException : Exception
{
    public LorbeRelFirewallBlockingRulesMonitoringException(string message, int removedRulesCount, bool isStillBlocked, string[] removalErrors)
        : base(message)
    {
        RemovedRulesCount = removedRulesCount;
        IsStillBlocked = isStillBlocked;
        RemovalErrors = removalErrors;
        Data.Add("RemovedRulesCount", removedRulesCount);
        Data.Add("IsStillBlocked", isStillBlocked);
        Data.Add("RemovalErrors", string.Join("; ", removalErrors));
    }

    public int RemovedRulesCount { get; }

    public bool IsStillBlocked { get; }

    public string[] RemovalErrors { get; }
}
