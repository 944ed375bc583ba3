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

        void DeleteKeys();
    }
}
