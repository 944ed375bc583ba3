using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Onboarding
{
    /// <summary>
    /// Starts the onboarding flow and reports whether the current user has finished it.
    /// </summary>
    public interface IOnboardingInitializer
    {
        /// <summary>
        /// Initiates onboarding game
        /// </summary>
        /// <returns>Returns true if Quiz will be shown otherwise false.</returns>
        Task<bool> Initiate();

        /// <summary>
        /// Determines if the current logged user have finished the onboarding
        /// If the user is not authenticated returns true
        /// </summary>
        /// <returns>True if the current user has finished the onboarding</returns>
        bool IsCurrentUserOnboarded();
    }
}
