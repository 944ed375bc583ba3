// Stand-in for the Autofac.Mef package (not served by NuGet): RegisterComposablePartCatalog makes
// each export of a MEF catalog resolvable from Autofac as its exported type, its value taken from
// a MEF container built over the catalog.
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Autofac.Builder;

namespace Autofac.Integration.Mef;

public static class RegistrationExtensions
{
    public static void RegisterComposablePartCatalog(this ContainerBuilder builder, ComposablePartCatalog catalog)
    {
        var container = new CompositionContainer(catalog);
        builder.RegisterInstance(container).ExternallyOwned();
        foreach (var export in catalog.Parts.SelectMany(part => part.ExportDefinitions))
        {
            if (!export.Metadata.TryGetValue(CompositionConstants.ExportTypeIdentityMetadataName, out var identity)
                || FindType(identity as string) is not { } type)
            {
                continue;
            }

            var contractName = export.ContractName;
            var registration = RegistrationBuilder
                .ForDelegate(type, (_, _) => container.GetExports(type, null, contractName).First().Value!)
                .As(type)
                .CreateRegistration();
            builder.RegisterComponent(registration);
        }
    }

    private static Type? FindType(string? typeIdentity) =>
        typeIdentity is null
            ? null
            : AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetType(typeIdentity))
                .FirstOrDefault(type => type is not null);
}
