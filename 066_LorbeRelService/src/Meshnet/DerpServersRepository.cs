/*
 * Keeps DERP server addresses in memory, starting and cleared as an empty array; the setter stores
 * the caller's array reference, and GetAll returns it without copying.
 */
using LorbeRel.Core.Interfaces.Meshnet;
using System.Linq;
using System.Net;

namespace LorbeRel.Service.Meshnet
{
    public class DerpServersRepository : IDerpServersRepository
    {
      public DerpServersRepository()
      {
        _derpServers = System.Array.Empty<IPAddress>();
      }

      private IPAddress[] _derpServers;

      public void SetDerpServers(IPAddress[] derpServers) =>
        _derpServers = derpServers;

      public IPAddress[] GetAll() =>
        _derpServers;

      /// <summary>
      /// Take clamps count: asking for more than are stored returns all of them, and zero or a
      /// negative count returns none.
      /// </summary>
      public IPAddress[] Get(int count) =>
        _derpServers.Take(count).ToArray();

      public void CleanDerpServers()
      {
        _derpServers = System.Array.Empty<IPAddress>();
      }
    }
}
