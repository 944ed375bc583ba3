using System;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;

/// <summary>
/// Tells which container holds a view and its view model.
/// </summary>
public interface IViewRegistration<T>
    where T : FrameworkElement
{
    IServiceProvider ServiceProvider { get; }
}
