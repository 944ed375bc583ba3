/*
 * Attribute storing a protocol's lowercase transport name as its DescriptionAttribute text.
 */
using System.ComponentModel;

namespace LorbeRel.Core.Models.Vpn;

public class ProtocolMeta(string protocolName) : DescriptionAttribute(protocolName) { }
