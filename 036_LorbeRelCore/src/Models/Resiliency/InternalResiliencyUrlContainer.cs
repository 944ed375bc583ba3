/*
 * Holds one IResiliencyUrls reference, fixed at construction and exposed read-only.
 */
using LorbeRel.Core.Interfaces.Resiliency;

namespace LorbeRel.Core.Models.Resiliency
{
    public class InternalResiliencyUrlContainer
    {
        public InternalResiliencyUrlContainer(IResiliencyUrls resiliencyUrls)
        {
            // Null is accepted and stored unchanged.
            ResiliencyUrls = resiliencyUrls;
        }

        public IResiliencyUrls ResiliencyUrls { get; }
    }
}
