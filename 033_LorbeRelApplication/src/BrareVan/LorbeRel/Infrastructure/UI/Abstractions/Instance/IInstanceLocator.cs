using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

/// <summary>
/// Resolves one instance and owns the scope it came from.
/// </summary>
public interface IInstanceLocator<out T> : IDisposable
{
    T GetInstance();

    void DisposeInstance();
}
