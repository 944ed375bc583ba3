using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet
{
    /// <summary>
    /// The meshnet key pair of each user.
    /// </summary>
    public interface IMeshnetKeyProvider
    {
        Task<string> GetPrivateKey(int userId);

        Task<string> GetPublicKey(int userId);

        Task<MeshnetKeyPair> GenerateKeys(int userId);

        /// <summary>
        /// Whether keys are stored for this user.
        /// </summary>
        Task<bool> ValidKeysExists(int userId);

        void DeleteKeys();
    }
}
