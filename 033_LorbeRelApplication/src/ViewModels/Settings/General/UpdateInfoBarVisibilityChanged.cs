/*
 * Event carrying one flag, fixed at construction, that tells handlers whether update information
 * is available.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Settings.General;

public sealed class UpdateInfoBarVisibilityChanged : IBaseEvent
{
    public UpdateInfoBarVisibilityChanged(bool isUpdateInfoAvailable)
    {
        IsUpdateInfoAvailable = isUpdateInfoAvailable;
    }

    public bool IsUpdateInfoAvailable { get; }
}
