using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Infrastructure.Meshnet;

/// <summary>
/// The current user's Meshnet keys and this machine's identifiers, which the service keeps; this
/// class asks the service for them. LocalIdentifier is this machine's identifier in the user's mesh,
/// set once the machine is registered.
/// </summary>
public class PersistentMeshnetKeysProvider : IPersistentMeshnetKeysProvider
{
    private readonly IMeshnetServiceClient _serviceClient;
    private readonly CurrentUser _currentUser;

    public PersistentMeshnetKeysProvider(IMeshnetServiceClient serviceClient, CurrentUser currentUser)
    {
        _serviceClient = serviceClient;
        _currentUser = currentUser;
    }

    public string LocalIdentifier { get; set; } = string.Empty;

    public Task<string> GetPublicMeshKey() => _serviceClient.GetPublicKey(_currentUser.User().Id);

    public Task<string> GetUniqueMachineIdentifier(MeshnetMachineUuidVersion version) => _serviceClient.GetMachineUUID(version);

    public Task SaveMachineUuid(MeshnetMachineUuidVersion version) => _serviceClient.SaveMachineUuid(version);

    public Task<string> GetSavedUniqueMachineIdentifier() => _serviceClient.GetSavedUniqueMachineIdentifier();

    public Task<string> GenerateKeys() => _serviceClient.GenerateKeys(_currentUser.User().Id);
}
