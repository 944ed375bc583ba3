/*
 * Finds the first referenced assembly of the executing assembly whose full name contains the
 * contracts name, and returns its version as a string. If there is no such reference or no
 * version, it returns an empty string.
 */
using System.Linq;
using System.Reflection;
using LorbeRel.Core.Interfaces.ThreatProtection;

namespace LorbeRel.Infrastructure.ThreatProtection;

public class ThreatProtectionAssemblyVersionGetter : IThreatProtectionAssemblyVersionGetter
{
    public string GetAssemblyVersion()
    {
        const string threatProtectionContractsAssemblyName = "BrareVan.ThreatProtection.Contracts";

        var threatProtectionContractsAssembly = Assembly.GetExecutingAssembly().GetReferencedAssemblies()
            .FirstOrDefault(x => x.FullName.Contains(threatProtectionContractsAssemblyName));

        var version = threatProtectionContractsAssembly?.Version?.ToString() ?? string.Empty;

        return version;
    }
}
