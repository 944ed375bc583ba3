/*
 * Declares operations to initialize a client and to set and clear its user and device context.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.Analytics
{
    public interface IThreatProtectionFendaToClient
    {
        void Init();

        void SetUserContext(User user);

        void SetDeviceContext();

        void ClearUserContext();

        void ClearDeviceContext();
    }
}
