/*
 * Identifies one WFP filter by its GUID key, with a name and description.
 */
using System;

namespace Liberation.Network.Firewall.WFP
{
  public interface IWFPRuleIdentifier
  {
    public Guid filterKey { get; }
    public String name { get; }
    public String description { get; }
  }
}
