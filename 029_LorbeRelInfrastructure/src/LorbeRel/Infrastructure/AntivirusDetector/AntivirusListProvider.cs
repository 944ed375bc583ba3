using System;
using System.Collections.Generic;
using System.Management;
using LorbeRel.Core.Models.ThreatProtection.Initiator;

namespace LorbeRel.Infrastructure.AntivirusDetector
{
    /// <summary>
    /// Lists the antivirus products Windows Security Center knows about, by display name and
    /// product state.
    /// </summary>
    public class AntivirusListProvider
    {
        private const string SecurityCenterScope = @"root\SecurityCenter2";
        private const string AntivirusQuery = "SELECT displayName, productState FROM AntiVirusProduct";

        public virtual IReadOnlyList<AntivirusInfo> GetAntivirusListFromSystem()
        {
            var antiviruses = new List<AntivirusInfo>();
            // Security Center is Windows' own: elsewhere no antivirus is reported.
            if (!OperatingSystem.IsWindows())
            {
                return antiviruses;
            }

            using var searcher = new ManagementObjectSearcher(SecurityCenterScope, AntivirusQuery);
            foreach (var product in searcher.Get())
            {
                using (product)
                {
                    antiviruses.Add(new AntivirusInfo(
                        product["displayName"]?.ToString() ?? string.Empty,
                        product["productState"]?.ToString() ?? string.Empty));
                }
            }

            return antiviruses;
        }
    }
}
