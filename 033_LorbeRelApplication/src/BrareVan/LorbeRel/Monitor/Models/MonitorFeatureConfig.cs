namespace BrareVan.LorbeRel.Monitor.Models;

/// <summary>
/// Remote feature config of the dark-web monitor.
/// </summary>
public class MonitorFeatureConfig
{
    public bool IsDigitalFootprintEnabled { get; set; }
}
