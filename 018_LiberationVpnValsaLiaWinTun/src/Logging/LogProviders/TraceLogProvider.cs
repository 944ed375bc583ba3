/*
 * Looks up the TraceEventType enum by name in the assembly that holds Uri and caches the numeric
 * values of five of its members. It also adds two Type extension helpers that forward straight to
 * the reflection lookups for constructors and methods.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Liberation.Vpn.ValsaLia.WinTun.Logging.LogProviders
{
    internal static class TraceEventTypeValues
    {
        internal static readonly int Critical;
        internal static readonly int Error;
        internal static readonly int Information;
        internal static readonly int Verbose;
        internal static readonly int Warning;
        internal static readonly Type Type;

        static TraceEventTypeValues()
        {
            // If the lookup returns null, Type stays null and all five ints keep their default of
            // zero, so callers must check Type before trusting the values.
            Type = typeof(Uri).Assembly.GetType("System.Diagnostics.TraceEventType");
            if (Type == null)
            {
                return;
            }

            // Enum.Parse is case-sensitive here (ignoreCase false) and returns the boxed enum,
            // which is unboxed to its underlying int.
            Verbose = (int)Enum.Parse(Type, "Verbose", false);
            Information = (int)Enum.Parse(Type, "Information", false);
            Warning = (int)Enum.Parse(Type, "Warning", false);
            Error = (int)Enum.Parse(Type, "Error", false);
            Critical = (int)Enum.Parse(Type, "Critical", false);
        }
    }

    internal static class TypeExtensions
    {
        /// <summary>
        /// Forwards to Type.GetConstructor and finds a public instance constructor whose parameter
        /// types match the given array exactly.
        /// </summary>
        internal static ConstructorInfo GetConstructorPortable(this Type type, params Type[] types)
        {
            return type.GetConstructor(types);
        }

        internal static MethodInfo GetMethod(this Type type, string name, params Type[] types)
        {
            return type.GetMethod(name, types);
        }
    }
}
