/*
 * Supplies the group type for meshnet device entries and its key record. The constructor narrows
 * the base key type to MeshnetDeviceGroupKey and adds no logic of its own.
 */
using Caliburn.Micro;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using Melranex.UI.Controls.Collections;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Resources;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping
{
    public class MeshnetDeviceGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public MeshnetDeviceGroup(MeshnetDeviceGroupKey key)
            : base(key)
        {
        }
    }

    /// <summary>
    /// Takes all its data from CommonSideGroup; as a separate record type, it compares unequal to
    /// every other kind of key.
    /// </summary>
    public record MeshnetDeviceGroupKey : CommonSideGroup;
}
