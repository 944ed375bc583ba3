/*
 * Contract for creating a user's test group and adding or removing group strings in the analytics
 * context.
 */
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

public interface IAnalyticsTestingManager
{
    string CreateNewTestingGroupForUser(AbTestingValue value, string groupId);
    void AddGroupToContext(string group);
    void RemoveGroupFromContext(string group);
}
