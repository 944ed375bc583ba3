// Stand-in for .NET Framework's System.Configuration.Install, which NuGet does not serve here.
// Only the members the parts call.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace System.Configuration.Install
{
    /// <summary>Holds the parameters an install runs with (e.g. "assemblypath").</summary>
    public class InstallContext
    {
        public InstallContext() : this(null, null)
        {
        }

        public InstallContext(string logFilePath, string[] commandLine)
        {
            Parameters = new StringDictionary();
            if (logFilePath != null)
                Parameters["logfile"] = logFilePath;
        }

        public StringDictionary Parameters { get; }
    }

    public class InstallerCollection : Collection<Installer>
    {
        private readonly Installer _owner;

        internal InstallerCollection(Installer owner) => _owner = owner;

        protected override void InsertItem(int index, Installer item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>
    /// Runs its child installers in order with its own context; a derived installer adds its own
    /// step by overriding Install/Uninstall.
    /// </summary>
    public class Installer : System.ComponentModel.Component
    {
        public Installer() => Installers = new InstallerCollection(this);

        public InstallerCollection Installers { get; }
        public Installer Parent { get; internal set; }
        public InstallContext Context { get; set; }

        public event EventHandler Committed;

        public virtual void Install(IDictionary stateSaver)
        {
            foreach (var installer in Installers)
            {
                installer.Context = Context;
                installer.Install(stateSaver);
            }
        }

        public virtual void Commit(IDictionary savedState)
        {
            Committed?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Rollback(IDictionary savedState)
        {
            for (var i = Installers.Count - 1; i >= 0; i--)
            {
                Installers[i].Context = Context;
                Installers[i].Rollback(savedState);
            }
        }

        public virtual void Uninstall(IDictionary savedState)
        {
            for (var i = Installers.Count - 1; i >= 0; i--)
            {
                Installers[i].Context = Context;
                Installers[i].Uninstall(savedState);
            }
        }
    }

    /// <summary>All children install, or those done are rolled back and the error is rethrown.</summary>
    public class TransactedInstaller : Installer
    {
        public override void Install(IDictionary savedState)
        {
            var stateSaver = savedState ?? new Hashtable();
            var done = new List<Installer>();
            try
            {
                foreach (var installer in Installers)
                {
                    installer.Context = Context;
                    installer.Install(stateSaver);
                    done.Add(installer);
                }
            }
            catch (Exception)
            {
                for (var i = done.Count - 1; i >= 0; i--)
                {
                    try { done[i].Rollback(stateSaver); }
                    catch (Exception) { /* the first error is the one reported */ }
                }
                throw;
            }
            Commit(stateSaver);
        }
    }
}
