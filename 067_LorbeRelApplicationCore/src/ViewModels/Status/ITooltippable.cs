/*
 * A tooltip showing ISP information that can be switched on or off, with an asynchronous opening
 * hook and a synchronous closing hook.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.Status.Models;

namespace LorbeRel.Application.Core.ViewModels.Status;

public interface ITooltippable
{
    bool TooltipEnabled { get; set; }

    IspTooltipInformation TooltipInformation { get; set; }

    Task ToolTipOpening();

    void ToolTipClosing();
}
