/*
 * Maps a device to one of two shared headings, the local device under key #1 and every other
 * device under #2, and caches each one so repeated calls return the same instance.
 */
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.FileSharing.Helpers;

internal class DeviceGroupHelper
{
    private readonly Dictionary<string, DeviceGroup> _cache = [];

    public DeviceGroup ToDeviceGroup(MeshnetDeviceModel value)
    {
        if (value.Device.IsLocal)
        {
            return GetOrAdd("#1", key => new DeviceGroup(key, TranslationKeys.ThisDevice.GetEnumValue()));
        }
        else if (!value.Device.IsLocal)
        {
            return GetOrAdd("#2", key => new DeviceGroup(key, TranslationKeys.AllDevices.GetEnumValue()));
        }

        return new DeviceGroup(string.Empty, string.Empty);
    }

    /// <summary>
    /// Drops the cached headings; names are translated only when a heading is built, so clearing
    /// lets the next call use the current text.
    /// </summary>
    public void Reset()
    {
        _cache.Clear();
    }

    private T GetOrAdd<T>(string key, Func<string, T> valueFactory) where T : DeviceGroup
    {
        if (!_cache.ContainsKey(key))
        {
            _cache.Add(key, valueFactory(key));
        }

        return (T)_cache[key];
    }
}
