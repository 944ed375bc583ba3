/*
 * Extension wrappers that look up constructors and methods by parameter types, forwarding to the
 * matching lookups on Type.
 */
using System;
using System.Reflection;

namespace Liberation.Vpn.ValsaLia.Logging.LogProviders
{
    internal static class TypeExtensions
    {
        internal static ConstructorInfo GetConstructorPortable(this Type type, params Type[] types)
        {
            return type.GetConstructor(types);
        }

        internal static MethodInfo GetMethod(this Type type, string name, params Type[] types)
        {
            // Inside this extension, the call binds to Type's own instance GetMethod, because
            // instance methods win over extensions, so it does not recurse.
            return type.GetMethod(name, types);
        }
    }
}
