/*
 * Empty message class with no base type; only its type conveys meaning.
 */
namespace LorbeRel.Core.Messages.ThreatProtection.PageNavigation;

public class ToggleThreatProtectionFromTrayAppMessage
{
}
