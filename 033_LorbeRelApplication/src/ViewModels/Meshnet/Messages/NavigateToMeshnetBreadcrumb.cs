/*
 * In-process event whose only payload is a settable IBreadcrumb used for meshnet navigation.
 */
using Melranex.UI.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages;

public class NavigateToMeshnetBreadcrumb : IBaseEvent
{
    public IBreadcrumb Breadcrumb { get; set; }
}
