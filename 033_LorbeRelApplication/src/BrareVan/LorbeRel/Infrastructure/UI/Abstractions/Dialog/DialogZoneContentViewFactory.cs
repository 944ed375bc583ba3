using System.Windows;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public static class DialogZoneContentViewFactory
{
    /// <summary>
    /// The view comes from the container its registration lives in.
    /// </summary>
    public static DialogZoneViewDecorator CreateDialogZoneContentView<TView>(IViewRegistration<TView> registration, DialogProperties properties)
        where TView : FrameworkElement
        => new(registration.ServiceProvider.GetRequiredService<TView>(), properties);
}
