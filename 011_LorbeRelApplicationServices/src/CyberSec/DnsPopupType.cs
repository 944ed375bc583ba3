/*
 * Declares two popup kinds, On (0) and Off (1), numbered by declaration order.
 */
namespace LorbeRel.Application.Services.CyberSec;

public enum DnsPopupType
{
    On,
    Off,
}
