/*
 * Bridges the application's own startables to Autofac's IStartable: when Autofac starts the
 * adapter, it calls Start on each injected service in enumeration order.
 */
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Application;
using IAutofacStartable = Autofac.IStartable;

namespace LorbeRel.Configuration.Ioc
{
    public class StartableAdapter : IAutofacStartable
    {
        private readonly IEnumerable<IStartable> _startables;

        public StartableAdapter(IEnumerable<IStartable> startables)
        {
            _startables = startables;
        }

        public void Start()
        {
            foreach (var startable in _startables)
            {
                startable.Start();
            }
        }
    }
}
