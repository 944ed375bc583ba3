/*
 * Reads and writes the educational message settings asynchronously: a test group, a pending flag
 * and a shown flag, along with a cached config.
 */
namespace LorbeRel.Application.UIServices.EducationalMessage
{
    using System.Threading.Tasks;

    public interface IEducationalMessageConfigStore
    {
        EducationalMessageConfig Cached { get; }
        Task<string> GetTestGroup();
        Task SetTestGroup(string value);
        Task<bool> GetPending();
        Task SetPending(bool value);
        Task<bool> GetShown();
        Task SetShown(bool value);
    }
}
