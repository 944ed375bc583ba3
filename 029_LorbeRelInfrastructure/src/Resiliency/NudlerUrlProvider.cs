/*
 * Adapts the library's domain generator to IUrlGenerator, so each GetNewUrl call returns whatever
 * domain that generator produces.
 */
using Melranex.LibNudler;
using LorbeRel.Core.Interfaces.Resiliency;

namespace LorbeRel.Infrastructure.Resiliency
{
    public class NudlerUrlProvider : IUrlGenerator
    {
        private readonly NudlerUrlGenerator _generator;
        public NudlerUrlProvider()
        {
            _generator = new NudlerUrlGenerator();
        }

        public string GetNewUrl()
        {
            return _generator.GenerateNewDomain();
        }
    }
}
