/*
 * Declares the group for specialty server targets and its key. The only logic in the group is its
 * constructor, which requires a SpecialtyServersGroupKey even though the base is typed on
 * IConnectionTargetGroupKey, so groups of different kinds can't share a key type.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Extensions;
using LorbeRel.Core;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;
using Melranex.UI.Controls.Collections;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models;
using Caliburn.Micro;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping
{
    public class SpecialtyServersGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public SpecialtyServersGroup(SpecialtyServersGroupKey key)
            : base(key)
        {
        }
    }

    /// <summary>
    /// Record equality checks the type as well as the inherited values.
    /// </summary>
    public record SpecialtyServersGroupKey : CommonSideGroup;
}
