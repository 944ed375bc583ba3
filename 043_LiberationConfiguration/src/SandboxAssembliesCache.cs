using System.IO;
using System.Reflection;

namespace Liberation.Configuration
{
    /// <summary>
    /// Static, process-wide store: values set once by Initialize are shared by all callers and
    /// every provider instance.
    /// </summary>
    public static class SandboxAssembliesCache
    {
        /// <summary>
        /// references the file "Liberation_SLAP.deps.json"
        /// </summary>
        public static Assembly EntryAssembly { get; private set; }
        public static string ExecutablePath { get; private set; }

        /// <summary>
        /// this method must be called before any of its methods are accessed
        /// </summary>
        /// <param name="assembly">
        /// EntryAssembly property should be a reference to the file "Liberation_SLAP.deps.json"
        /// <br></br>
        /// if the project has not yet been built with the release configuration, then the file will not appear in the "publish" folder and cannot be referenced
        /// </param>
        /// <param name="executablePath">
        /// ExecutablePath property will reference the file path to the executable that was used to start the service host
        /// </param>
        /// <exception cref="System.NullReferenceException"></exception>
        public static void Initialize(
            Assembly assembly,
            string executablePath)
        {
            // Only the assembly is null-checked; a null executablePath is stored as is. Calling
            // again replaces both values for every reader.
            EntryAssembly = assembly ?? throw new System.NullReferenceException(nameof(assembly) + " is null");
            ExecutablePath = executablePath;
        }

        public static string EntryAssemblyVersion()
        {
            // Throws NullReferenceException if called before Initialize, since EntryAssembly is
            // still null; Version can also be null when the assembly name carries none.
            return EntryAssembly.GetName().Version.ToString();
        }

        public static System.Version EntryAssemblyVersionObject()
        {
            return EntryAssembly.GetName().Version;
        }

        public static string EntryAssemblyName()
        {
            return EntryAssembly.FullName;
        }

        public static string EntryAssemblyLocation()
        {
            return EntryAssembly.Location;
        }

        public static string EntryAssemblyDirectory()
        {
            // Example: a Location of "C:\app\host.dll" gives "C:\app". An empty Location, as for
            // assemblies loaded from bytes, makes GetDirectoryName fail or return null.
            return Path.GetDirectoryName(EntryAssembly.Location);
        }
    }
}
