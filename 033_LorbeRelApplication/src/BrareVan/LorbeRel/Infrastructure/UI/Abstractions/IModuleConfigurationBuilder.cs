/*
 * Gives a module what it registers into: two service collections, an Autofac ContainerBuilder and
 * configuration, plus a ServiceProvider that may be null. It can be disposed both synchronously
 * and asynchronously.
 */
using System;
using Autofac;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IModuleConfigurationBuilder : IDisposable, IAsyncDisposable
{
    IServiceCollection Services { get; }

    IServiceCollection HostServices { get; }

    ContainerBuilder ContainerBuilder { get; }

    IConfigurationManager Configuration { get; }

    IServiceProvider? ServiceProvider { get; }
}
