/*
 * Holds the current set of WCF service hosts so they can be torn down and rebuilt on demand.
 * SetItems supplies the hosts and SetStartAction the action to run on Start. Stop disposes every
 * host and empties the array. Start empties it and runs the action, which does nothing until
 * SetStartAction is called.
 */
using Liberation.ServiceModel.Server;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Service.RestartOnDemand
{
    internal class WcfServiceManagement : IWcfServiceManagement
    {
        private SafeServiceHost[] _hosts = Array.Empty<SafeServiceHost>();

        private Action _startAction = () => { };

        public void Stop()
        {
            foreach (var item in _hosts)
            {
                item.Dispose();
            }

            _hosts = Array.Empty<SafeServiceHost>();
        }

        public void Start()
        {
            _hosts = Array.Empty<SafeServiceHost>();
            _startAction();
        }

        public void SetItems(List<SafeServiceHost> hosts)
        {
            _hosts = hosts.ToArray();
        }

        public void SetStartAction(Action action)
        {
            _startAction = action;
        }
    }
}
