/*
 * Asynchronously fetches an update's release notes as text.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Updates.Utils
{
    public interface IUpdateReleaseNotesReader
    {
        Task<string> GetReleaseNotes();
    }
}
