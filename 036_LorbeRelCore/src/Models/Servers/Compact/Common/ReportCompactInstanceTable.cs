/*
 * Renders an InstanceTable's keys as one string. Each key is read as comma-separated integers and
 * re-encoded by RsvEncode.EncodeRsv, and the parts are combined by JoinStrings with '|'.
 */
using LorbeRel.Installer.BundleJsonAsBinary.Compact.Model.Compact;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Servers.Compact.Common;

internal static class ReportCompactInstanceTable
{
    public static string ReportKeys<T>(this InstanceTable<T> values)
    {
        return values.Keys.SelectToArray(RsvMappedKey).JoinStrings('|');
    }

    private static string RsvMappedKey(string commaSeparatedInts)
    {
        // An empty key stays empty and never reaches int.Parse, which would throw on the single
        // empty part that Split returns.
        if (commaSeparatedInts.Length == 0)
        {
            return string.Empty;
        }

        var ints = commaSeparatedInts.Split(',').SelectToArray<string, int>(int.Parse);
        return RsvEncode.EncodeRsv(ints);
    }
}
