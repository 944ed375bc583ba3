/*
 * Picks an update channel at random by fixed weights. Six channels are listed with weights summing
 * to 1, sorted ascending, and Name walks the cumulative weights until they reach a random
 * threshold.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Updates;

namespace LorbeRel.Application.Services.Updates;

readonly struct ChannelWithWeight
{
    public ChannelWithWeight(IUpdateChannel channel, float weight)
    {
        Channel = channel;
        Weight = weight;
    }

    public IUpdateChannel Channel { get; }
    public float Weight { get; }
}

public class WeightedRandomChannel : IUpdateChannelWeighted, IUpdateChannel
{
    private readonly ChannelWithWeight[] _feeds;

    public WeightedRandomChannel()
    {
        ChannelWithWeight[] accrual =
        [
            new ChannelWithWeight(new UpdateChannel(UpdateChannelConsts.Channel1), 0.01f),
            new ChannelWithWeight(new UpdateChannel(UpdateChannelConsts.Channel4), 0.04f),
            new ChannelWithWeight(new UpdateChannel(UpdateChannelConsts.Channel5), 0.05f),
            new ChannelWithWeight(new UpdateChannel(UpdateChannelConsts.Channel23), 0.23f),
            new ChannelWithWeight(new UpdateChannel(UpdateChannelConsts.Channel33), 0.33f),
            new ChannelWithWeight(new UpdateChannel(UpdateChannelConsts.Default), 0.34f)
        ];
        _feeds = accrual.OrderBy(e => e.Weight).ToArray();
    }

    public string Name()
    {
        var denominatorRange = _feeds.Sum(e => e.Weight);
        // Next(1, 100) yields 1 to 99, and the running sum counts percentage points: 1, 5, 10, 33,
        // 66, 100. For example, 7 passes 1 and 5 and stops at 10, giving Channel5. The threshold
        // scales with the weight total while the sum scales by 100, so the draw matches the
        // weights only while they add up to 1.
        var value = new Random().Next(1, 100) * denominatorRange;

        double sum = 0;
        foreach (var feed in _feeds)
        {
            sum += feed.Weight * 100;
            if (sum >= value)
            {
                return feed.Channel.Name();
            }
        }

        // Fallback used when no cumulative sum reaches the threshold.
        return UpdateChannelConsts.Default;
    }
}
