/*
 * Declares async storage to get, save and delete a user-linked device key pair; get may return
 * null.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.DeviceKeys.Storage
{
    public interface IDeviceKeyStorage
    {
        Task<UserLinkedDeviceKeyPair?> GetKeys();
        Task Save(UserLinkedDeviceKeyPair keys);
        Task DeleteKeys();
    }
}
