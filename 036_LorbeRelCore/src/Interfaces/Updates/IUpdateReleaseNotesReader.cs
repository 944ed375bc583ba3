/*
 * Reads update release notes as one string asynchronously.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Updates;

public interface IUpdateReleaseNotesReader
{
    Task<string> GetReleaseNotes();
}
