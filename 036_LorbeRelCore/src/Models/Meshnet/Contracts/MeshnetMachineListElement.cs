namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// One machine of the user's meshnet machine list as the API returns it.
/// </summary>
public class MeshnetMachineListElement
{
}
