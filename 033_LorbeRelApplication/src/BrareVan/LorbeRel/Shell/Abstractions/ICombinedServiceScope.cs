using System;
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Abstractions;

/// <summary>
/// One scope over the shell's and every module's container.
/// </summary>
public interface ICombinedServiceScope : IDisposable
{
    IEnumerable<T> GetServices<T>(Type type);

    IEnumerable<T> GetKeyedServices<T>(string key);
}
