/*
 * Description attribute subtype whose description text is the supplied protocol name.
 */
using System.ComponentModel;

namespace LorbeRel.Core.Models.Vpn;

public class ProtocolMeta : DescriptionAttribute
{
    public ProtocolMeta(string protocolName)
        : base(protocolName)
    {
    }
}
