using System.Linq;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists;

public static class MeshnetDeviceModelListExtensions
{
    /// <summary>
    /// The number of selected devices in the list.
    /// </summary>
    public static int CountSelected(this MeshnetDeviceModelList devices)
    {
        return devices.Count(x => x.IsSelected);
    }
}
