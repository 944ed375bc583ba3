/*
 * Single async operation that performs an automatic disconnect.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.AutoDisconnect
{
    public interface IAutoDisconnector
    {
        Task Disconnect();
    }
}
