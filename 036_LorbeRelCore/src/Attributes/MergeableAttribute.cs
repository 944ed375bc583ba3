namespace LorbeRel.Core.Attributes;

/// <summary>
/// This attribute is used when you need to merge 2 different instances of the same type - it is done via reflection,
/// so all properties marked with this attribute will be taken from "source" instance and set in "target"
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class MergeableAttribute : Attribute
{ }
