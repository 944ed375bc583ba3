namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// This machine's details sent to the API when registering or updating it in meshnet.
/// </summary>
public class MeshnetDeviceInfo
{
}
