/*
 * Declares async calls to clear the file-sharing context menu or reset it for a device list.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.UIServices.Meshnet;

public interface IFileSharingContextMenu
{
    Task DeleteAll();
    Task ResetContextMenu(MeshnetDevice[] devices, string exeLocation);
}
