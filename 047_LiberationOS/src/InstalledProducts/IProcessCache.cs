/*
 * Cache contract that registers product names, tests processes by pid and name, and expires
 * entries after a given number of seconds.
 */
using System;

namespace Liberation.OS.InstalledProducts
{
  public interface IProcessCache
  {
    void AddSupportedProduct(string productName);
    bool IsProcessSupported(int pid, string processName);
    void DropOldEntries(int secondsExpired, DateTime utcNow);
    string GetCacheContentsLog();
  }
}
