/*
 * Counts successful connections, and Meshnet ones separately, within a three-minute window.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Connection
{
    public interface IConnectionSuccessCounter
    {
        Task<int> ReturnSuccessConnectionCountIn3Minutes();
        Task<int> ReturnMeshnetSuccessConnectionCountIn3Minutes();
    }
}
