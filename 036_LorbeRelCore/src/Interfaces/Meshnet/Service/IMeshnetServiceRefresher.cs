/*
 * Single asynchronous operation that refreshes the meshnet service.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Meshnet.Service;

public interface IMeshnetServiceRefresher
{
    Task Refresh();
}
