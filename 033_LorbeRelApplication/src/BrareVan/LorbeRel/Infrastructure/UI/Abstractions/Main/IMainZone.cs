/*
 * The main screen zone: it takes main tab views, exposes its tabs read-only and raises property
 * change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LorbeRel.Application.Core.ViewModels.Shell;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Main;

public interface IMainZone : IZone, INotifyPropertyChanged
{
    IReadOnlyCollection<IMainScreenTab> Tabs { get; }

    void AddView(MainZoneViewDecorator view);
}
