/*
 * Pairs an update channel with a float weight in a holder fixed at construction.
 */
using LorbeRel.Core.Interfaces.Updates;

namespace LorbeRel.Core.Models.Updates
{
    public class ChannelWithWeight
    {
        public ChannelWithWeight(IUpdateChannel channel, float weight)
        {
            Channel = channel;
            Weight = weight;
        }

        public IUpdateChannel Channel { get; }

        public float Weight { get; }
    }
}
