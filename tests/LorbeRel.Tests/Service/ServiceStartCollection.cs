namespace LorbeRel.Tests.Service;

/// <summary>The tests that start the service (and use its template files) run one after another.</summary>
[CollectionDefinition(Name)]
public class ServiceStartCollection
{
    public const string Name = "Service";
}
