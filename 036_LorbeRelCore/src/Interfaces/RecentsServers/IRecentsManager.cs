/*
 * Declares async retrieval of the recent servers as an array.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.RecentsServers;

namespace LorbeRel.Core.Interfaces.RecentsServers;

public interface IRecentsManager
{
    Task<Recent[]> GetRecents();
}
