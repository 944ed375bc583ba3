/*
 * Builds the MQTT subscription tag list from notification topic providers. The application's own
 * providers are read first, then each module's providers, resolved in a fresh async scope per
 * module. Providers are awaited one at a time, so tags keep provider order and duplicates are not
 * removed. With no providers, an empty array results.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.LorbeRel.Mqtt.Contracts;
using LorbeRel.Application.ViewModels.Shell;

namespace LorbeRel.Application.Notifications;

public class NotificationTagAdapter(
    IEnumerable<INotificationSubscriptionTopicProvider> appTopicProviders,
    IEnumerable<ModuleConfigurationBuilder> moduleConfigurations) : IMqttSubscriptionTagProvider
{
    public async Task<string[]> GetTagsToSubscribe()
    {
        var tags = new List<string>();
        foreach (var topicProvider in appTopicProviders)
        {
            var topics = await topicProvider.GetTopics().ConfigureAwait(false);
            tags.AddRange(topics);
        }

        foreach (var module in moduleConfigurations)
        {
            var topics = await GetModuleTopics(module.ServiceProvider).ConfigureAwait(false);
            tags.AddRange(topics);
        }

        return tags.ToArray();
    }

    private static async Task<string[]> GetModuleTopics(IServiceProvider moduleServiceProvider)
    {
        var tags = new List<string>();

        // Await using disposes the scope asynchronously only after every provider in it has
        // returned its topics.
        await using var scope = moduleServiceProvider.CreateAsyncScope();

        foreach (var topicProvider in scope.ServiceProvider.GetServices<INotificationSubscriptionTopicProvider>())
        {
            var topics = await topicProvider.GetTopics().ConfigureAwait(false);
            tags.AddRange(topics);
        }

        return tags.ToArray();
    }
}
