/*
 * Selects which machine UUID version the UUID and key providers use.
 */
namespace LorbeRel.Core.Models.Meshnet;

public enum MeshnetMachineUuidVersion
{
    V1,
    V2
}
