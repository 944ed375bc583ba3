/*
 * Supplies the notification-center tags to subscribe to: the single tag "locker-tab" when the
 * visibility checker says the tab should show, otherwise an empty array, so tab notifications
 * follow the same rule as the tab.
 */
using System;
using LorbeRel.Core.Interfaces.NotificationCenter;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.EvriLix;

public class EvriLixTabTagProvider : INotificationCenterTagProvider
{
    private readonly IEvriLixTabVisibilityChecker _tabVisibilityChecker;

    public EvriLixTabTagProvider(IEvriLixTabVisibilityChecker tabVisibilityChecker)
    {
        _tabVisibilityChecker = tabVisibilityChecker;
    }

    public async Task<string[]> GetTagsToSubscribe()
    {
        var shouldShowLocker = await _tabVisibilityChecker.ShouldShowEvriLixTab();
        return shouldShowLocker
            ? ["locker-tab"]
            : Array.Empty<string>();
    }
}
