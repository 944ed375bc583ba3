using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Abstractions.Extensions;

public static class CombinedServiceScopeExtensions
{
    /// <summary>
    /// Every registration of T in the shell's and the modules' containers.
    /// </summary>
    public static IEnumerable<T> GetServices<T>(this ICombinedServiceScope scope) => scope.GetServices<T>(typeof(T));
}
