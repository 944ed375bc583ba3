// Stand-in for the Windows app-package (APPX) reader: the package identity of a process is a Windows
// API this build does not reach, so every process reads as not packaged and the desktop path is used.
using System.Collections.Generic;
using System.Diagnostics;

namespace LorbeRel.Infrastructure.Windows.Processes
{
    public sealed class AppxPackage
    {
        private AppxPackage()
        {
        }

        public string DisplayName { get; private set; }

        public string Path { get; private set; }

        public string Logo { get; private set; }

        public IReadOnlyList<AppxApp> Apps { get; } = new List<AppxApp>();

        /// <summary>
        /// Null: the process is not (known to be) a packaged app.
        /// </summary>
        public static AppxPackage FromProcess(Process process) => null;

        public string LoadResourceString(string resource) => null;

        public string FindHighestScaleQualifiedImagePath(string resourceName) => null;
    }

    public sealed class AppxApp
    {
        public string Executable { get; set; }

        public string DisplayName { get; set; }

        public string SmallLogo { get; set; }
    }
}
