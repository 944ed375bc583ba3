
/*
 * Declares a single operation, EnableEnterpriseRoots, taking no inputs and returning nothing.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces
{
    public interface IFirefoxPoliciesSettings
    {
        void EnableEnterpriseRoots();
    }
}
