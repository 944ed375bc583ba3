/*
 * One asynchronous handler per FileActivityEvent; the parameter is written @event because event is
 * a C# keyword.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IFileProtectionEventHandler
    {
        Task HandleAsync(FileActivityEvent @event);
    }
}
