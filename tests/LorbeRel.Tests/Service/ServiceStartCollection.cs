namespace LorbeRel.Tests.Service;

/// <summary>
/// The service tests (they start the service, share its files and swap the ConstResources settings)
/// and the tests that set the process-wide IpcOptions pipe pattern run one after another, apart from
/// the other tests.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class ServiceStartCollection
{
    public const string Name = "Service";
}
