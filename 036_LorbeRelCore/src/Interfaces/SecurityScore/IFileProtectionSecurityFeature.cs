using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Security score feature interface representing ability to perform File Protection service </summary>
    public interface IFileProtectionSecurityFeature : ISecurityFeature
    {
        /// <summary>
        /// Returns a bool, unlike TurnOff, which returns nothing.
        /// </summary>
        Task<bool> TurnOn();
        Task TurnOff();
    }
}
