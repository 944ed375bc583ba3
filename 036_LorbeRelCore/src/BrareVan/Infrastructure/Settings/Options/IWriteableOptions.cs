using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace BrareVan.Infrastructure.Settings.Options;

/// <summary>
/// Options that can also be changed: <see cref="Set{TValue}"/> stores one property's new value,
/// and CurrentValue reflects it once the configuration reloads.
/// </summary>
public interface IWriteableOptions<T> : IOptionsMonitor<T> where T : class
{
    Task Set<TValue>(Expression<Func<T, TValue>> property, TValue value);
}
