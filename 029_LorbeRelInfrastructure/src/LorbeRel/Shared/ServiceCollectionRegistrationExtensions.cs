using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Shared;

public static class ServiceCollectionRegistrationExtensions
{
    /// <summary>
    /// Registers T once with the given lifetime and resolves each interface T implements to that
    /// same registration.
    /// </summary>
    public static IServiceCollection AddAsSelfAndImplementedInterfaces<T>(this IServiceCollection services, ServiceLifetime lifetime)
        where T : class
    {
        services.Add(new ServiceDescriptor(typeof(T), typeof(T), lifetime));
        foreach (var implementedInterface in typeof(T).GetInterfaces().Where(i => i != typeof(IDisposable)))
        {
            services.Add(new ServiceDescriptor(implementedInterface, provider => provider.GetRequiredService<T>(), lifetime));
        }

        return services;
    }
}
