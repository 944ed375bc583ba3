/*
 * Mutable breach model built either from loose values or from a DarkWebMonitorBreachCoreModel. The
 * core-model constructor chains to the five-argument one for the shared fields and then copies
 * SubscriptionID, which the five-argument path leaves at 0.
 */
namespace LorbeRel.Core.Models.DarkWebMonitor;
/// <summary>
/// A view-side breach copied from the core model, with the subscription it belongs to.
/// </summary>
public class DarkWebMonitorBreach
{
    /// <summary>
    /// Assigns the values as given, without checks; compromisedData is kept by reference, so the
    /// caller's array and CompromisedData are the same object.
    /// </summary>
    public DarkWebMonitorBreach(
        int sourceId,
        bool acknowledged,
        string name,
        string description,
        string[] compromisedData)
    {
        SourceID = sourceId;
        Acknowledged = acknowledged;
        Name = name;
        Description = description;
        CompromisedData = compromisedData;
    }

    public int SourceID { get; set; }
    public bool Acknowledged { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string[] CompromisedData { get; set; }
    public int SubscriptionID { get; set; }

    /// <summary>
    /// The struct arrives as a copy, but its CompromisedData array is still shared with the source
    /// model.
    /// </summary>
    public DarkWebMonitorBreach(DarkWebMonitorBreachCoreModel breachCoreModel)
        : this(
            breachCoreModel.SourceID,
            breachCoreModel.Acknowledged,
            breachCoreModel.Name,
            breachCoreModel.Description,
            breachCoreModel.CompromisedData)
    {
        SubscriptionID = breachCoreModel.SubscriptionID;
    }
}
