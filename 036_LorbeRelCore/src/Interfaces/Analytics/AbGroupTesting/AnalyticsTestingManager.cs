/*
 * Assigns users to A/B test groups from their update channel and keeps the set of active groups in
 * the analytics context. TestingGroupCalculator reads the channel from IUpdateChannelProvider and
 * matches it against fixed channel lists to get A, B or None, formatted as testId:group.
 * AnalyticsTestingManager adds that string to a TestingGroups set and, after each change, sends
 * the whole set joined by commas to CurrentStateTestGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Shared;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

/// <summary>
/// Enum to define the different AbGroups
/// </summary>
public enum AbGroup
{
    A,
    B,
    Control,
    /// <summary>
    /// Returned when the update channel is in neither list; TestingGroups drops any group string
    /// containing None, so such users add nothing to the context.
    /// </summary>
    None,

    /// <summary>
    /// No group assigned (the A/B test config names none).
    /// </summary>
    Undefined
}

public enum AbTestingValue
{
    Five = 5,
    ThirtyThree = 33,
    TestDisabled = 0,
    TestOverFeatureEnabled = 100, //Test for everyone.
    Custom = -1,

    // Members the application's callers use
    Disabled = 101,
    /// <summary>
    /// Counts on from Disabled, so Enabled is 102, ForceGroupA 103, ForceGroupB 104 and None 105.
    /// </summary>
    Enabled,
    ForceGroupA,
    ForceGroupB,
    None
};

public class AnalyticsTestingManager : IAnalyticsTestingManager
{
    private readonly TestingGroups _groups;
    private readonly IBridaLiaContext _context;
    private readonly ITestingGroupCalculator _groupCalculator;


    /// <summary>
    /// Example: Five with test id t1 and a channel in GroupB5's list returns t1:B and adds it; a
    /// t1:None result is still returned but is not added.
    /// </summary>
    public string CreateNewTestingGroupForUser(AbTestingValue value, string groupId)
    {
        var testGroup = _groupCalculator.GetUserTestingGroup(value, groupId);

        AddGroupToContext(testGroup);
        return testGroup;
    }

    public AnalyticsTestingManager(ITestingGroupCalculator groupCalculator, IBridaLiaContext context)
    {
        _groups = new TestingGroups();
        _groupCalculator = groupCalculator;
        _context = context;
    }

    public void AddGroupToContext(string group)
    {
        _groups.AddGroup(group);
        _context.CurrentStateTestGroup(_groups.ToString());
    }

    public void RemoveGroupFromContext(string group)
    {
        // The context is only updated when a group was actually removed.
        if (_groups.RemoveGroup(group))
            _context.CurrentStateTestGroup(_groups.ToString());
    }
}

public class TestingGroupCalculator : ITestingGroupCalculator
{
    private readonly IUpdateChannelProvider _updateChannelProvider;

    private readonly Dictionary<string, string[]> _testingGroups;

    private const string GroupA33 = nameof(GroupA33);
    private const string GroupB33 = nameof(GroupB33);
    private const string GroupA5 = nameof(GroupA5);
    private const string GroupB5 = nameof(GroupB5);

    public TestingGroupCalculator(IUpdateChannelProvider updateChannelProvider)
    {
        _updateChannelProvider = updateChannelProvider;
        // Within each percent pair the A and B lists share no channel, so a channel maps to at
        // most one group per pair.
        _testingGroups = new()
        {
            {
                GroupA33,
                new[]
                {
                    UpdateChannelConsts.Channel1, UpdateChannelConsts.Channel4, UpdateChannelConsts.Channel5,
                    UpdateChannelConsts.Channel23
                }
            },
            { GroupB33, new[] { UpdateChannelConsts.Channel33 } },
            { GroupA5, new[] { UpdateChannelConsts.Channel1, UpdateChannelConsts.Channel4 } },
            { GroupB5, new[] { UpdateChannelConsts.Channel5 } }
        };
    }

    public string GetUserTestingGroup(AbTestingValue percent, string testId)
    {
        // Any value other than Custom, Five or ThirtyThree reaches the switch below and throws
        // ArgumentOutOfRangeException. Example: ThirtyThree, t1 and channel Channel33 give t1:B.
        if (percent != AbTestingValue.Custom)
            return $"{testId}:{GetUserTestingGroup(percent)}";

        // Custom skips the channel lookup and yields, for example, t1:Custom.
        return $"{testId}:{percent}";
    }

    public AbGroup GetUserTestingGroup(AbTestingValue percent)
    {
        return percent switch
        {
            AbTestingValue.ThirtyThree => GetPercentUserGroup(
                _testingGroups[GroupA33], _testingGroups[GroupB33]),
            AbTestingValue.Five => GetPercentUserGroup(
                _testingGroups[GroupA5], _testingGroups[GroupB5]),
            _ => throw new ArgumentOutOfRangeException(),
        };
    }

    private AbGroup GetPercentUserGroup(string[] groupA, string[] groupB)
    {
        var updateChannel = GetUpdateChannel;

        // The comparison is ordinal and case-sensitive; a null channel matches nothing and gives
        // None.
        if (groupA.Any(c => c.Equals(updateChannel)))
            return AbGroup.A;
        if (groupB.Any(c => c.Equals(updateChannel)))
            return AbGroup.B;

        return AbGroup.None;
    }

    private string GetUpdateChannel => _updateChannelProvider.Get();
}

public class TestingGroups
{
    private HashSet<string> _testingGroups = new();

    public void AddGroup(string group)
    {
        // Skips null or empty strings and any containing None anywhere, such as t1:None.
        if (group.IsNullOrEmpty() || group.Contains("None"))
            return;

        // A set, so adding the same group twice keeps one copy.
        _ = _testingGroups.Add(group);
    }

    public bool RemoveGroup(string group)
    {
        if (group.IsNullOrEmpty())
            return false;

        return _testingGroups.Remove(group);
    }

    public override string ToString() => StringExtensions.Join(_testingGroups, ",");
}
