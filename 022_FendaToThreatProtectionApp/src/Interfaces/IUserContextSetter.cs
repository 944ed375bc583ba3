/*
 * Sets a user context, or clears the one set before.
 */
using FendaTo.ThreatProtectionApp.Models;

namespace FendaTo.ThreatProtectionApp.Interfaces
{
    public interface IUserContextSetter
    {
        void Set(UserContext context);

        void Clear();
    }
}
