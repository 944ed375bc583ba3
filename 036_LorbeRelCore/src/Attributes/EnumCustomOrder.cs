/*
 * Attaches a fixed integer order value to any code element.
 */
namespace LorbeRel.Core.Attributes;

[AttributeUsage(AttributeTargets.All)]
public class EnumCustomOrder(int order) : Attribute
{
    public int Order { get; } = order;
}
