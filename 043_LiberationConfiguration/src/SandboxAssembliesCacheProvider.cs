using System.Reflection;

namespace Liberation.Configuration
{
    public interface ISandboxAssembliesCacheProvider
    {
        string ExecutablePath { get; }
        Assembly EntryAssembly { get; }

        void Initialize(Assembly assembly, string executablePath);
        string EntryAssemblyVersion();
        System.Version EntryAssemblyVersionObject();
        string EntryAssemblyName();
        string EntryAssemblyLocation();
        string EntryAssemblyDirectory();
    }

    /// <summary>
    /// Stateless wrapper over the static cache, so any number of instances see the same values;
    /// registering it for injection lets callers be tested against the interface.
    /// </summary>
    public class SandboxAssembliesCacheProvider : ISandboxAssembliesCacheProvider
    {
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
        public void Initialize(
            Assembly assembly,
            string executablePath)
        {
            // Initializing through any instance changes the values seen by all instances and by
            // direct users of SandboxAssembliesCache.
            SandboxAssembliesCache.Initialize(
                assembly,
                executablePath);
        }

        /// <summary>
        /// Read live on each access, so a later Initialize call is reflected immediately; null
        /// until Initialize runs.
        /// </summary>
        public string ExecutablePath { get { return SandboxAssembliesCache.ExecutablePath; } }
        /// <summary>
        /// references the file "Liberation_SLAP.deps.json"
        /// </summary>
        public Assembly EntryAssembly { get { return SandboxAssembliesCache.EntryAssembly; } }

        /// <summary>
        /// Each method below forwards directly and inherits the static cache's failure when
        /// EntryAssembly is unset.
        /// </summary>
        public string EntryAssemblyVersion()
        {
            return SandboxAssembliesCache.EntryAssemblyVersion();
        }

        public System.Version EntryAssemblyVersionObject()
        {
            return SandboxAssembliesCache.EntryAssemblyVersionObject();
        }

        public string EntryAssemblyName()
        {
            return SandboxAssembliesCache.EntryAssemblyName();
        }

        public string EntryAssemblyLocation()
        {
            return SandboxAssembliesCache.EntryAssemblyLocation();
        }

        public string EntryAssemblyDirectory()
        {
            return SandboxAssembliesCache.EntryAssemblyDirectory();
        }
    }
}
