/*
 * Computes a user's A/B group from a percentage value, bare or as a testId:group string.
 */
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

public interface ITestingGroupCalculator
{
    string GetUserTestingGroup(AbTestingValue percent, string testId);
    AbGroup GetUserTestingGroup(AbTestingValue percent);
}
