/*
 * Declares operations to start and stop a replaceable list of WCF service hosts and to set a start
 * callback.
 */
using System;
using System.Collections.Generic;
using Liberation.ServiceModel.Server;

namespace LorbeRel.Service.RestartOnDemand
{
    public interface IWcfServiceManagement
    {
        void Start();
        void Stop();

        void SetItems(List<SafeServiceHost> hosts);

        void SetStartAction(Action action);
    }
}
