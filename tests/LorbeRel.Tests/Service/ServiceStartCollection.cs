namespace LorbeRel.Tests.Service;

/// <summary>
/// The service tests (they start the service, share its files and swap the ConstResources settings)
/// run one after another, apart from the other tests.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class ServiceStartCollection
{
    public const string Name = "Service";
}
