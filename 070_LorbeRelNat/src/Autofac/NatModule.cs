using Autofac;
using LorbeRel.Nat.Interfaces;

namespace LorbeRel.Nat.Autofac
{
    /// <summary>
    /// Registers the NAT builder as one shared instance, so the whole container drives a single
    /// NAT and its driver handles.
    /// </summary>
    public class NatModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<NatBuilder>().As<INatBuilder>().SingleInstance();
        }
    }
}
