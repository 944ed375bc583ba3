/*
 * Works out, synchronously, which dedicated server banner to show.
 */
namespace LorbeRel.Application.ViewModels.DedicatedServers.Helpers
{
    public interface IDedicatedServerViewModelHelper
    {
        DedicatedServerBannerState GetBannerState();
    }
}
