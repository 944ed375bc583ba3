using System;
using System.Linq;
using System.Threading.Tasks;
using Liberation.OS.ContextMenu;
using LorbeRel.Core.Models.Meshnet;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Application.UIServices.Meshnet;

/// <summary>
/// The "Send with Meshnet" entry of the Explorer right-click menu, for files and for folders: a sub
/// menu with one item per linked device. Each item starts the app with
/// <c>--meshnet-send-file &lt;device IP&gt; "&lt;path&gt;"</c>.
/// </summary>
public class FileSharingContextMenu : IFileSharingContextMenu
{
    public const string MenuName = "LorbeRelMeshnetSendFile";
    public const string MenuText = "Send with Meshnet";
    public const string SendFileArgument = "--meshnet-send-file";

    private static readonly MenuTarget[] Targets = { MenuTarget.AnyFile, MenuTarget.Directory };

    private readonly IContextMenu _contextMenu;
    private readonly ILogger<FileSharingContextMenu> _logger;

    public FileSharingContextMenu(IContextMenu contextMenu, ILogger<FileSharingContextMenu> logger)
    {
        _contextMenu = contextMenu;
        _logger = logger;
    }

    public Task DeleteAll() => Task.Run(() =>
    {
        try
        {
            foreach (var target in Targets)
            {
                _contextMenu.Remove(target, MenuName);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to remove the file sharing context menu");
        }
    });

    /// <summary>
    /// Rebuilds the menu from scratch; with no devices the menu is only removed.
    /// </summary>
    public async Task ResetContextMenu(MeshnetDevice[] devices, string exeLocation)
    {
        await DeleteAll();

        var targets = devices.Where(d => !string.IsNullOrEmpty(d.DeviceIp)).ToArray();
        if (targets.Length == 0 || string.IsNullOrEmpty(exeLocation))
        {
            return;
        }

        await Task.Run(() =>
        {
            try
            {
                var icon = $"\"{exeLocation}\",0";
                foreach (var target in Targets)
                {
                    _contextMenu.AddSubMenu(target, new MenuInfo(MenuName, MenuText, icon));
                    for (var i = 0; i < targets.Length; i++)
                    {
                        var device = targets[i];
                        // Verbs are listed by key name, so the index keeps the device order.
                        _contextMenu.AddItem(
                            target,
                            new MenuInfo($"{i:D3}", device.GetDeviceDisplayName()),
                            $"\"{exeLocation}\" {SendFileArgument} {device.DeviceIp} \"%1\"",
                            MenuName);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to create the file sharing context menu");
            }
        });
    }
}
