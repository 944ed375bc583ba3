/*
 * Contract that supplies onboarding pages asynchronously, as a linked list whose order gives the
 * page sequence.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;

namespace LorbeRel.Application.UIServices.OnboardingSetup
{
    public interface IOnboardingFeatureConfigurator
    {
        Task<LinkedList<IOnboardingPage>> GetOnboardingPagesOrdered();
    }
}
