using System;
using System.IO;
using Autofac;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Infrastructure.Certificates;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

/// <summary>
/// Registers the service's certificate register (the certificates shipped in its Certificates
/// folder, plus those the app adds) and the validator of server certificate chains.
/// </summary>
internal class CertificatesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder.Singletons()
            .AddInstance<ICertificatesRepository>(new CertificatesRepository(Path.Combine(AppContext.BaseDirectory, "Certificates")))
            .Add<CertificateValidator, ICertificateValidator>();
    }
}
