/*
 * Fills in the service name, display name and description from the entry assembly's AssemblyTitle
 * and AssemblyDescription attributes. Before that it initializes the sandbox assembly cache with
 * the given assembly and executable path. The installer factory later reads the entry assembly
 * location from that cache.
 */
using System;
using System.Linq;
using System.Reflection;
using Liberation.Configuration;

namespace Liberation.ServiceProcess
{
    public static class ServiceHostConfigurationExtensions
    {
        public static void UseAssemblyInfoForServiceInfo(this ServiceHostConfiguration configuration,
            Assembly entryAssembly, string exePath)
        {
            if (entryAssembly == null)
            {
                throw new ServiceHostRunnerException("Entry assembly was not found");
            }
            SandboxAssembliesCache.Initialize(entryAssembly, exePath);

            // The name is the title with spaces removed, so a title "Order Sync Service" gives
            // "OrderSyncService", while the display name keeps the title unchanged.
            var serivceName =
                GetSafeString(
                    GetProperty(
                        GetAttribute<AssemblyTitleAttribute>(SandboxAssembliesCache.EntryAssembly),
                        p => p.Title));
            var serviceDisplayName =
                GetProperty(
                    GetAttribute<AssemblyTitleAttribute>(SandboxAssembliesCache.EntryAssembly),
                    p => p.Title);
            var serviceDescription =
                GetProperty(
                    GetAttribute<AssemblyDescriptionAttribute>(SandboxAssembliesCache.EntryAssembly),
                    p => p.Description);
            configuration.ServiceName(serivceName);

            configuration.DisplayName(serviceDisplayName);
            configuration.Description(serviceDescription);
        }
        private static string GetSafeString(string text)
        {
            // Only space characters are removed; tabs and other whitespace stay.
            return text.Replace(" ", "");
        }

        private static T GetAttribute<T>(Assembly assembly) where T : Attribute
        {
            // First throws InvalidOperationException when the assembly lacks the attribute.
            return assembly.GetCustomAttributes(typeof(T), false).Cast<T>().First();
        }

        private static TOut GetProperty<TIn, TOut>(TIn attribute, Func<TIn, TOut> accessor) where TIn : Attribute
        {
            return accessor(attribute);
        }
    }
}
