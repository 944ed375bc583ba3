/*
 * Finds the view registration for a FrameworkElement type. The result may be null.
 */
using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;

namespace LorbeRel.Application.ViewModels.Shell;

public interface IViewRegistrationResolver
{
    IViewRegistration<T>? Resolve<T>() where T : FrameworkElement;
}
