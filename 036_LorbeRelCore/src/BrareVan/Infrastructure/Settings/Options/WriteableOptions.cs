using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using BrareVan.Infrastructure.Settings.Configuration;
using Microsoft.Extensions.Options;

namespace BrareVan.Infrastructure.Settings.Options;

/// <summary>
/// The options of a settings class, written through the settings store its ConfigDto names (Key the
/// store, Prefix the section the options are bound to). The store reloads the configuration after a
/// write, so CurrentValue holds the new value.
/// </summary>
public sealed class WriteableOptions<T> : IWriteableOptions<T> where T : class
{
    private readonly IOptionsMonitor<T> _options;
    private readonly ISettings _settings;

    public WriteableOptions(IOptionsMonitor<T> options, ISettings settings)
    {
        var dto = typeof(T).GetCustomAttribute<ConfigDtoAttribute>()
            ?? throw new InvalidOperationException($"{typeof(T).Name} names no settings store (ConfigDto)");
        _options = options;
        _settings = settings.Create(new SettingsKey(dto.Key), new SettingsPrefix(dto.Prefix ?? ""));
    }

    public T CurrentValue => _options.CurrentValue;

    public T Get(string? name) => _options.Get(name);

    public IDisposable? OnChange(Action<T, string?> listener) => _options.OnChange(listener);

    public Task Set<TValue>(Expression<Func<T, TValue>> property, TValue value) =>
        _settings.Write(((MemberExpression)property.Body).Member.Name, value);
}
