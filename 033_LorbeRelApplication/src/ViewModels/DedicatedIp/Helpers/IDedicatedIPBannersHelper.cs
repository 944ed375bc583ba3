/*
 * Contract the banner view model uses to get the current banner state asynchronously.
 */
using LorbeRel.Application.ViewModels.DedicatedIp.Enums;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.DedicatedIp.Helpers
{
    public interface IDedicatedIPBannersHelper
    {
        Task<DedicatedIPBannersState> GetBannerState();
    }
}
