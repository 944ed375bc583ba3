/*
 * Json.NET contract resolver that lets deserialization fill properties whose setters are not
 * public. Each property the base creates is passed through MakeWriteable.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LorbeRel.Core.JsonContractResolver;

internal static class JsonContractResolverExtensions
{
    internal static JsonProperty MakeWriteable(this JsonProperty jProperty, MemberInfo member)
    {
        if (jProperty.Writable)
        {
            return jProperty;
        }

        // SetMethod includes non-public setters, so a private set counts; get-only properties stay
        // read-only.
        jProperty.Writable = (member as PropertyInfo)?.SetMethod != null;
        return jProperty;
    }
}

public class PrivateSetterContractResolver : DefaultContractResolver
{
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
        return base.CreateProperty(member, memberSerialization).MakeWriteable(member);
    }
}
