/*
 * Declares async reading and writing of the stored server list payload, plus lookup of the store
 * file's name.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Infrastructure.Servers
{
    public interface IServersFile
    {
        Task<ServerListPayload> Read();

        Task<string> GetStoreFileName();

        Task Write(ServerListPayload serverList);
    }
}
