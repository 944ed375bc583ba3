/*
 * Zone content with Caliburn.Micro activation and deactivation, plus a WPF view.
 */
using System.Windows;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones;

public interface IZoneContentViewModel : IActivate, IDeactivate
{
    FrameworkElement View { get; }
}
