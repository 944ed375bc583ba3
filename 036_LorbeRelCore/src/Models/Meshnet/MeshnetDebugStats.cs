/*
 * Plain data bag of Meshnet diagnostic values gathered for debug output.
 */
namespace LorbeRel.Core.Models.Meshnet;

public class MeshnetDebugStats
{
    public bool IsIpEnabled { get; set; }
    public string ServiceState { get; set; }
    public bool IsMeshnetFcEnabled { get; set; }
    public string WinDivertInstallPath { get; set; }
}
