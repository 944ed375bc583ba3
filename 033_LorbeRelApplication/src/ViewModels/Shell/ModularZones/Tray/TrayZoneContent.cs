/*
 * Wraps a tray view with its zone weight. If the view's DataContext is a Caliburn Screen, it is
 * conducted with this wrapper, so it activates, deactivates and closes together with it.
 */
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;
using System.Windows;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Tray
{
    public class TrayZoneContent : Screen
    {
        public int Weight { get; }

        public FrameworkElement Content { get; }

        public TrayZoneContent(FrameworkElement view, TrayZoneProperties trayZoneProperties)
        {
            Weight = trayZoneProperties.Weight;
            Content = view;
            (Content.DataContext as Screen)?.ConductWith(this);
        }
    }
}
