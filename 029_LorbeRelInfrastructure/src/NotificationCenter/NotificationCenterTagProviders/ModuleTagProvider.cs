/*
 * Gathers the notification tags to subscribe to by going through each injected IServiceProvider in
 * turn. For each one it opens an async scope, resolves every
 * INotificationSubscriptionTopicProvider registered there and appends their topics. The flattened
 * result is returned as a single array.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using LorbeRel.Core.Interfaces.NotificationCenter;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

public class ModuleTagProvider : INotificationCenterTagProvider
{
    private readonly IEnumerable<IServiceProvider> _providers;

    public ModuleTagProvider(IEnumerable<IServiceProvider> providers)
    {
        _providers = providers; 
    }
        
    public async Task<string[]> GetTagsToSubscribe()
    {
        var tags = new List<string>();
        // Providers are awaited one after another, so tags keep provider order and then
        // topic-provider order, and duplicate tags are kept as they come.
        foreach (var provider in _providers)
        {
            var moduleTags = await GetModuleTags(provider).ConfigureAwait(false);
            tags.AddRange(moduleTags);
        }
            
        return tags.ToArray();
    }
        
    private static async Task<List<string>> GetModuleTags(IServiceProvider moduleServiceProvider)
    {
        var result = new List<string>();

        // The scope is disposed after all topics are read, so scoped topic providers live only for
        // this one call.
        await using (var scope = moduleServiceProvider.CreateAsyncScope())
        {
            var notificationSubscriptionTopicProviders = scope.ServiceProvider.GetServices<INotificationSubscriptionTopicProvider>();
                
            foreach (var notificationSubscriptionTopicProvider in notificationSubscriptionTopicProviders)
            {
                var tags = await notificationSubscriptionTopicProvider.GetTopics().ConfigureAwait(false);
                    
                result.AddRange(tags);
            }

            return result;
        }
    }
}
