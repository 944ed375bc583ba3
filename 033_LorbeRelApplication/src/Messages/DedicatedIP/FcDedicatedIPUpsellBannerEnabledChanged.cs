/*
 * Event record without data; handlers learn only that it was raised.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Messages.DedicatedIP
{
    public record FcDedicatedIPUpsellBannerEnabledChanged : IBaseEvent;
}
