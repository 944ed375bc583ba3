/*
 * Collects notification-center subscription tags from every configured module. For each module's
 * service provider it opens an async scope, resolves all INotificationSubscriptionTopicProvider
 * services registered there and awaits their topics. Tags are concatenated in module order, then
 * provider order, and duplicates are kept.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using LorbeRel.Application.ViewModels.Shell;
using LorbeRel.Core.Interfaces.NotificationCenter;

namespace LorbeRel.Application.Notifications;

public class ModuleTagProvider : INotificationCenterTagProvider
{
    private readonly IEnumerable<ModuleConfigurationBuilder> _moduleConfigurations;

    public ModuleTagProvider(IEnumerable<ModuleConfigurationBuilder> moduleConfigurations)
    {
        _moduleConfigurations = moduleConfigurations;
    }

    public async Task<string[]> GetTagsToSubscribe()
    {
        List<string> tags = [];

        // Modules are queried one after another, not in parallel. ConfigureAwait(false) lets the
        // continuations run off the caller's context.
        foreach (IServiceProvider module in _moduleConfigurations.Select(m => m.ServiceProvider))
        {
            List<string> moduleTags = await GetModuleTags(module).ConfigureAwait(false);
            tags.AddRange(moduleTags);
        }

        return tags.ToArray();
    }

    private static async Task<List<string>> GetModuleTags(IServiceProvider moduleServiceProvider)
    {
        List<string> result = [];

        // The scope is disposed asynchronously after every provider in it has returned, so scoped
        // providers live only for this query.
        await using AsyncServiceScope scope = moduleServiceProvider.CreateAsyncScope();
        IEnumerable<INotificationSubscriptionTopicProvider> topicProviders =
            scope.ServiceProvider.GetServices<INotificationSubscriptionTopicProvider>();

        foreach (INotificationSubscriptionTopicProvider topicProvider in topicProviders)
        {
            string[] moduleTags = await topicProvider.GetTopics().ConfigureAwait(false);
            result.AddRange(moduleTags);
        }

        return result;
    }
}
