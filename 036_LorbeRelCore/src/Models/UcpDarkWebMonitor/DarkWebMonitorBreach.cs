/*
 * Holds one breach entry with settable properties. It is filled either from single values through
 * the primary constructor or from a deserialized core model, whose subscription id is not carried
 * over.
 */
namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

public class DarkWebMonitorBreach(int sourceId, bool acknowledged, string name, string description, string[] compromisedData)
{
    public int SourceID { get; set; } = sourceId;
    
    public bool Acknowledged { get; set; } = acknowledged;
    
    public string Name { get; set; } = name;
    
    public string Description { get; set; } = description;

    public string[] CompromisedData { get; set; } = compromisedData;

    /// <summary>
    /// Takes five of the core model's fields. CompromisedData gets the same array reference, so
    /// changes to the array show through both objects.
    /// </summary>
    public DarkWebMonitorBreach(DarkWebMonitorBreachCoreModel breachCoreModel)
        : this(breachCoreModel.SourceID,
            breachCoreModel.Acknowledged,
            breachCoreModel.Name,
            breachCoreModel.Description,
            breachCoreModel.CompromisedData)
    {
    }
}
