/*
 * Picks an update channel name by a weighted random draw from a fixed list of six channels whose
 * weights add up to about 1.0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class WeightedRandomChannel : IUpdateChannelWeighted
    {
        private readonly List<ChannelWithWeight> _feeds;

        public WeightedRandomChannel()
        {
            _feeds = new List<ChannelWithWeight>
            {
                new ChannelWithWeight(new UpdateChannel("channel-1"), 0.01f),
                new ChannelWithWeight(new UpdateChannel("channel-4"), 0.04f),
                new ChannelWithWeight(new UpdateChannel("channel-5"), 0.05f),
                new ChannelWithWeight(new UpdateChannel("channel-23"), 0.23f),
                new ChannelWithWeight(new UpdateChannel("channel-33"), 0.33f),
                new ChannelWithWeight(new UpdateChannel("default"), 0.34f)
            };

            Guard.NotEmpty(_feeds, "feeds");
        }

        public string Name()
        {
            var totalWeight = _feeds.Sum(e => e.Weight);
            // Random.Next(1, 100) returns 1 to 99, and multiplying by the total weight of about
            // 1.0 keeps the draw near 1 to 99.
            var randomNumber = new Random().Next(1, 100) * totalWeight;
            double cumWeight = 0;

            // In ascending weight order the cumulative values run 1, 5, 10, 33, 66 and 100; for
            // example, a draw of 3 passes channel-1 at 1 and stops at channel-4 at 5.
            foreach (var channelWithWeight in _feeds.OrderBy(e => e.Weight).ToList())
            {
                cumWeight += channelWithWeight.Weight * 100;
                if (cumWeight >= randomNumber)
                {
                    return channelWithWeight.Channel.Name();
                }
            }
            // Reached only if float rounding leaves the final cumulative value below the draw; for
            // example, a draw of 99 normally ends at "default" in the loop.
            return "default";
        }
    }
}
