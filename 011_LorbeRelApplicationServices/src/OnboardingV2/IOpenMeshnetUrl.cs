/*
 * Declares one async action for opening the Meshnet learn-more page.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.OnboardingV2
{
    public interface IOpenMeshnetUrl
    {
        Task OpenLearnMoreMeshnet();
    }
}
