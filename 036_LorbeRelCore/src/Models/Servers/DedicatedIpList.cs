/*
 * Splits a dedicated IP server name into its base name and numeric suffix at construction.
 */
using System;

namespace LorbeRel.Core.Models.Servers;

public class DedicatedIpList
{
    public int ServerID { get; }

    public string ServerName { get; }

    public int ServerNumber { get; }

    public string CountryCode { get; }

    public string ServerNameSplited { get; }

    public DedicatedIpList(string serverName, string countryCode, int serverID)
    {
        ServerName = serverName;
        CountryCode = countryCode;
        ServerID = serverID;

        // For "Name#12" the base is "Name" and the number is 12; with no '#', more than one '#',
        // or a non-numeric suffix, the number is 0.
        string[] splits = ServerName.Split('#');
        ServerNameSplited = splits[0];
        ServerNumber = splits.Length == 2 && int.TryParse(splits[1], out var number)
            ? number
            : 0;
    }
}
