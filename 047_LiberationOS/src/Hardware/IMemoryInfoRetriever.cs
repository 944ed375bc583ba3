/*
 * Contract returning a MemoryInfo value through a single Get call.
 */
namespace Liberation.OS.Hardware
{
  public interface IMemoryInfoRetriever
  {
    MemoryInfo Get();
  }
}
