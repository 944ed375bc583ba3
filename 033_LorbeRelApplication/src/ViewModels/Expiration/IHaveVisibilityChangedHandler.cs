/*
 * Lets an object handle a WPF element's visibility change through the dependency-property change
 * handler signature.
 */
using System.Windows;

namespace LorbeRel.Application.ViewModels.Expiration;

public interface IHaveVisibilityChangedHandler
{
    void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e);
}
