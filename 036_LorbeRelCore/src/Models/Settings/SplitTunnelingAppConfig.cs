namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// One application in the split tunneling list, named by its executable's path.
/// </summary>
public class SplitTunnelingAppConfig
{
    public string Path { get; set; }
}
