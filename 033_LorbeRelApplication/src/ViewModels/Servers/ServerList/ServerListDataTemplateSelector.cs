#nullable enable

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Extensions;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Errors;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

/// <summary>
/// Chooses a template from the item's DataTemplateAttribute key, looked up in the resources of the
/// nearest parent UserControl, and caches the result by item type.
/// </summary>
public class ServerListDataTemplateSelector : DataTemplateSelector
{
    private readonly Dictionary<Type, object> _cache;
    private readonly ILogger<ServerListDataTemplateSelector>? _logger;

    public ServerListDataTemplateSelector(ILogger<ServerListDataTemplateSelector>? logger)
    {
        _cache = new Dictionary<Type, object>();
        _logger = logger;

        // Caching is on by default. The cache has no eviction and is keyed only by item type, so
        // the first container's resources decide the template for every later container.
        IsCacheEnabled = true;
    }

    /// <summary>
    /// Gets or sets a value indicating whether a cache will be used for Template resolution.
    /// </summary>
    public bool IsCacheEnabled { get; set; }

    /// <inheritdoc />
    public override DataTemplate? SelectTemplate(object? item, DependencyObject container)
    {
        DataTemplate? template;

        // Trying to Select Template for null value  
        if (item == null)
        {
            template = base.SelectTemplate(item, container);
            _logger?.LogErrorReport(new DataTemplateSelectorException("Selector requested for NULL item."),
                "Server list got NULL item, selected template: {template}", template?.ToString() ?? "NULL");
            return template;
        }

        template = ResolveTemplate(item, container);

        // A null result is only logged and still returned; WPF then renders the item without a
        // template.
        if (template == null)
        {
            _logger?.LogErrorReport(new DataTemplateSelectorException("Template for DataTemplateAttribute not found."),
                "Selector did not found the DataTemplate(template is NULL), for item: {item}", item);
        }

        return template;
    }

    /// <summary>
    /// Resolves a best suitable <see cref="DataTemplate"/> for the given item.
    /// </summary>
    /// <param name="item">The object for which to select the template.</param>
    /// <param name="container">The data-bound object.</param>
    /// <returns>
    /// Retrieved DataTemplate. NULL if not found.
    /// </returns>
    private DataTemplate? ResolveTemplate(object? item, DependencyObject container)
    {
        DataTemplate? resolvedTemplate = null;

        if (item == null)
        {
            resolvedTemplate = base.SelectTemplate(item, container);
            _logger?.LogInformation("Server list got NULL item, selected template: {template}",
                resolvedTemplate?.ToString() ?? "NULL");
            return resolvedTemplate;
        }

        var itemType = item.GetType();

        // 1. Look in cache if already created
        if (IsCacheEnabled && _cache.TryGetValue(itemType, out object? cachedTemplate))
        {
            // Values are only added as DataTemplate, so this branch is defensive; a non-template
            // entry would yield null.
            if (cachedTemplate is not DataTemplate)
            {
                _logger?.LogInformation("Cached template is not DataTemplate, item: {serverlistitem}", item);
            }

            return cachedTemplate as DataTemplate;
        }

        var customAttributes = item.GetCustomAttributesOfType<DataTemplateAttribute>();
        if (customAttributes.IsNullOrEmpty())
        {
            resolvedTemplate = base.SelectTemplate(item, container);
            _logger?.LogInformation("Item has no DataTemplate attribute set, selected template: {template}, item: {item}",
                resolvedTemplate?.ToString() ?? "NULL", item);
            return resolvedTemplate;
        }

        // 2. Search Item Key in Container Resource Dictionary
        var viewRoot = container.FindParent<UserControl>();
        // Only the first attribute's key is used when several are present.
        var resolvedDataTemplate = viewRoot?.TryFindResource(customAttributes[0].Key) as DataTemplate;

        // 3. Not found in Container Resource Dictionary, returning default Template
        if (resolvedDataTemplate == null)
        {
            // Fallback results are never cached, so an item whose resource appears later can still
            // be resolved on a later call.
            resolvedTemplate = base.SelectTemplate(item, container);
            _logger?.LogInformation("Data template not found in Item parent, selected template: {template}, item: {item}, parent: {parent}",
                resolvedTemplate?.ToString() ?? "NULL", item, viewRoot);
            return resolvedTemplate;
        }

        // 4. Cache enabled return and add to cache
        if (IsCacheEnabled)
        {
            // Add cannot collide here, because a cached type returns earlier. This holds only
            // while calls are single-threaded, as on the UI dispatcher.
            _cache.Add(itemType, resolvedDataTemplate);
        }

        return resolvedDataTemplate;
    }
}
