/*
 * Resolves one instance of a type through a combined scope that the locator opens when it is built
 * and disposes together with itself. GetInstance takes the first match, runs InitializeComponent
 * when that match is a XAML component, and throws when there is no match.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace LorbeRel.Application.ViewModels.Shell;

public class CombinedInstanceLocator<T>(
    IAppServiceProvider appServiceProvider, Type typeToResolve) : IInstanceLocator<T>
{
    private readonly Type _typeToResolve = typeToResolve;

    private readonly ICombinedServiceScope _scope = appServiceProvider.CreateScope();

    public T GetInstance()
    {
        // Each call resolves again from the same scope.
        var instance = _scope.GetServices<T>(_typeToResolve).FirstOrDefault();
        if (instance is IComponentConnector component)
        {
            component.InitializeComponent();
        }

        return instance ?? throw new InvalidOperationException("Could not find implementation for " + _typeToResolve.FullName);
    }

    public void DisposeInstance()
    {
        _scope.Dispose();
    }

    public void Dispose() => DisposeInstance();
}
