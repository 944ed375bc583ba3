using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.States;

/// <summary>
/// Named string states shared between the app and the service (for example "vpn.service.lifetime").
/// </summary>
public interface IStateRegistry
{
    string? Get(string key);

    void Set(string key, string value, bool persist = false);

    void Subscribe(string key, Func<string, Task> handler);

    void Unsubscribe(string key, Func<string, Task> handler);
}
