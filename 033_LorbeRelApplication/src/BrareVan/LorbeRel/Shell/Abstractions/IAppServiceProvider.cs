/*
 * Creates instance locators for a given runtime type and opens combined service scopes.
 */
using System;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IAppServiceProvider
{
    IInstanceLocator<T> CreateInstanceLocator<T>(Type type);

    ICombinedServiceScope CreateScope();
}
