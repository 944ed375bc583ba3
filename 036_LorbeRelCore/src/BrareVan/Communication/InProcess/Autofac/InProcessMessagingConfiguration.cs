using System;
using System.Reflection;
using System.Threading;

namespace BrareVan.Communication.InProcess.Autofac;

public class InProcessMessagingConfiguration
{
    /// <summary>
    /// Logs every publish and every handler run at debug level.
    /// </summary>
    public bool UseAdditionalLogging { get; set; }

    /// <summary>
    /// Assemblies whose handler classes are registered by <see cref="InProcessMessagingModule"/>.
    /// </summary>
    public Assembly[] Assemblies { get; set; } = Array.Empty<Assembly>();

    /// <summary>
    /// Read at each publish; UI handlers run on the context it returns.
    /// </summary>
    public Func<SynchronizationContext> SynchronizationContextAccessor { get; set; }
}
