using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Interface representing a particular security feature in software </summary>
    public interface ISecurityFeature
    {
        /// <summary>
        /// Relative weight of this feature in the overall security score.
        /// </summary>
        int Weight { get; }

        /// <summary> Is feature available on licence</summary>
        /// <returns>Whether feature is available on licence or not</returns>
        Task<bool> IsAvailable();

        /// <summary> State of feature, whether its enabled or not</summary>
        /// <returns>Whether feature is enabled or not</returns>
        Task<bool> IsEnabled();
    }
}
