/*
 * Loads the user's Location model asynchronously and with cancellation, and saves it
 * synchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.Location
{
    public interface ILocationRepository
    {
        /// <summary>
        /// The type is fully qualified because the enclosing namespace ends in Location, which
        /// would otherwise shadow the model type.
        /// </summary>
        Task<Models.Authentication.Location> Get(CancellationToken token = default);
        void Save(Models.Authentication.Location location);
    }
}
