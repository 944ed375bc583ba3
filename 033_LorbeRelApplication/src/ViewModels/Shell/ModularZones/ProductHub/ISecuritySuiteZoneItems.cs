/*
 * A read-only observable list of security suite content view models for the zone.
 */
using System.Collections.ObjectModel;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

public interface ISecuritySuiteZoneItems
{
    ReadOnlyObservableCollection<SecuritySuiteContentViewModel> Items { get; }
}
