/*
 * Contract that hands out a route manager for one adapter, looked up by name.
 */
namespace Liberation.OS.Routing
{
  public interface IRoutingManager
  {
    IRoutingAdapterManager GetAdapter(string adapterName);
  }
}
