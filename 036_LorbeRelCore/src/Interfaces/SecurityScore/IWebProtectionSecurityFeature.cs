using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Security score feature interface representing ability to perform Web Protection service </summary>
    public interface IWebProtectionSecurityFeature : ISecurityFeature
    {
        /// <summary>
        /// Returns a bool, unlike TurnOff, which returns nothing.
        /// </summary>
        Task<bool> TurnOn();
        Task TurnOff();
    }
}
