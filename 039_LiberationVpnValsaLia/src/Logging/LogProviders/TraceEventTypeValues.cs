/*
 * Looks up System.Diagnostics.TraceEventType by reflection in the assembly that defines Uri. It
 * caches the integer values of five of its members, so code can use them without referencing the
 * enum at compile time.
 */
using System;

namespace Liberation.Vpn.ValsaLia.Logging.LogProviders
{
    internal static class TraceEventTypeValues
    {
        internal static readonly Type Type;

        internal static readonly int Verbose;

        internal static readonly int Information;

        internal static readonly int Warning;

        internal static readonly int Error;

        internal static readonly int Critical;

        static TraceEventTypeValues()
        {
            Type = typeof(Uri).Assembly.GetType("System.Diagnostics.TraceEventType");
            // If the enum is not found, Type stays null and all five values keep their default of
            // 0. Callers can detect this case by checking Type.
            if (Type == null)
            {
                return;
            }

            Verbose = (int)Enum.Parse(Type, "Verbose");
            Information = (int)Enum.Parse(Type, "Information");
            Warning = (int)Enum.Parse(Type, "Warning");
            Error = (int)Enum.Parse(Type, "Error");
            Critical = (int)Enum.Parse(Type, "Critical");
        }
    }
}
