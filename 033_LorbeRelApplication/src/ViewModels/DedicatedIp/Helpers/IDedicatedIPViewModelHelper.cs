using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.DedicatedIp.Helpers
{
    /// <summary>
    /// Works out which dedicated IP banner to show.
    /// </summary>
    public interface IDedicatedIPViewModelHelper
    {
        Task<DedicatedIpBannerState> GetBannerState();
    }
}
