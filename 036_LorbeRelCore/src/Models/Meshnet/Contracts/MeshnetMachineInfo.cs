namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// The API's answer to registering this machine in meshnet.
/// </summary>
public class MeshnetMachineInfo
{
}
