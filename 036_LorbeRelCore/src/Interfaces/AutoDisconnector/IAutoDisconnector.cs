/*
 * Single asynchronous Disconnect operation with no parameters and no result.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.AutoDisconnector;

public interface IAutoDisconnector
{
    Task Disconnect();
}
