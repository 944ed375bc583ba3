/*
 * Declares getting, saving and deleting a device UUID; get and save take a user id, delete takes
 * none.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Infrastructure.DeviceKeys.Storage;

namespace LorbeRel.Infrastructure.DeviceKeys
{
    public interface IDeviceUuidProvider
    {
        Task<Guid?> GetDeviceUuid(int userId);
        Task SaveDeviceUuid(Guid deviceUuid, int userId);
        Task DeleteDeviceUuid();
    }
}
