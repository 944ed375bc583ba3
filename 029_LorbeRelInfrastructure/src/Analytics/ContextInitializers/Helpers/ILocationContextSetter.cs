/*
 * Contract for an asynchronous attempt to record location in the analytics context.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers
{
    public interface ILocationContextSetter
    {
        Task TrySettingLocation();
    }
}
