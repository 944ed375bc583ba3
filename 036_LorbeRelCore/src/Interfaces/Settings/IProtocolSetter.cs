/*
 * Sets the connection protocol through one async call.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IProtocolSetter
{
    Task SetConnectionProtocol(ConnectionProtocol connectionProtocol);
}
