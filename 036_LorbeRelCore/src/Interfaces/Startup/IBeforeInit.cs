using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Startup
{
    /// <summary>
    /// Start tasks before initializers run.
    /// </summary>
    public interface IBeforeInit : IAppEvent
    {
        /// <summary>
        /// Runs before initializers start.
        /// </summary>
        Task OnBeforeInit();
    }
}
