/*
 * Declares async storage to get, save and delete one user-linked device UUID; get may return null.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

public interface IDeviceUuidStorage
{
    Task<UserLinkedDeviceUuid?> Get();

    Task Save(UserLinkedDeviceUuid value);

    Task Delete();
}
