/*
 * Marks any code element with a fixed automation identifier string.
 */
namespace LorbeRel.Core.Attributes;

[AttributeUsage(AttributeTargets.All)]
public class AutomationIdAttribute(string automationId) : Attribute
{
    public string AutomationId { get; } = automationId;
}
