/*
 * Runs, stops and checks for updates of a product at a version.
 */
using System;

namespace Melranex.Common.Interfaces
{
    public interface IUpdateManager
    {
        void Run(string productName, Version currentAppVersion);
        void Stop();
        void CheckForUpdates(string channelToCheck = "");
    }
}
