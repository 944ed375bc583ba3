/*
 * An incoming-transfer heading tied to one device; TransferGroupHelper keeps UpdatedAt at the
 * newest CreatedAt among that device's items, and a change notifies only when the time differs.
 */
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.ViewModels.FileSharing.Helpers;

public class DeviceIncomingTransferGroup(string key, MeshnetDeviceModel device) : CommonTransferGroup(key)
{
    private DateTime _updatedAt;

    public MeshnetDeviceModel Device { get; } = device;

    public DateTime UpdatedAt
    {
        get => _updatedAt;
        set
        {
            if (_updatedAt == value)
            {
                return;
            }

            _updatedAt = value;
            NotifyOfPropertyChange(nameof(UpdatedAt));
        }
    }
}
