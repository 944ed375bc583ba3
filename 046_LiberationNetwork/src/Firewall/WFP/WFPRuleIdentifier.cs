/*
 * Holds a WFP filter's name, description and key; a missing key becomes a fresh random GUID per
 * instance and a missing description becomes empty.
 */
using System;

namespace Liberation.Network.Firewall.WFP
{
  public class WFPRuleIdentifier(string name, string? description = null, Guid? filterKey = null) : IWFPRuleIdentifier
  {
    private readonly Guid _filterKey = filterKey ?? Guid.NewGuid();
    private readonly string _name = name;
    private readonly string _description = description ?? "";

    public Guid filterKey => _filterKey;

    public string name => _name;

    public string description => _description;
  }
}
