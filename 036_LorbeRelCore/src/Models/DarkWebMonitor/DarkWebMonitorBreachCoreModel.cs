/*
 * Value-type breach record read through System.Text.Json, whose attributes map snake_case keys
 * such as source_id and leaks onto the properties. Equality compares the two ids, the name, the
 * description and the acknowledged flag, and ToString prints a short summary of ids, name and
 * flag.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.DarkWebMonitor;

public struct DarkWebMonitorBreachCoreModel
{
    [JsonPropertyName("source_id")]
    public int SourceID { get; set; }
    [JsonPropertyName("subscription_id")]
    public int SubscriptionID { get; set; }
    [JsonPropertyName("name")]
    public string Name { get; set; }
    [JsonPropertyName("description")]
    public string Description { get; set; }
    [JsonPropertyName("acknowledged")]
    public bool Acknowledged { get; set; }
    [JsonPropertyName("leaks")]
    public string[] CompromisedData { get; set; }

    /// <summary>
    /// Null or any other type returns false. The leaks array takes no part in the comparison: two
    /// models that differ only in CompromisedData, one with two entries and one with none, compare
    /// equal.
    /// </summary>
    public readonly override bool Equals(object obj)
    {
        if (obj is DarkWebMonitorBreachCoreModel)
        {
            DarkWebMonitorBreachCoreModel model = (DarkWebMonitorBreachCoreModel)obj;
            return
                model.SourceID == this.SourceID
                && model.SubscriptionID == this.SubscriptionID
                && model.Name == this.Name
                && model.Description == this.Description
                && model.Acknowledged == this.Acknowledged;
        }

        return false;
    }

    /// <summary>
    /// Description and CompromisedData are left out of the text.
    /// </summary>
    public readonly override string ToString()
    {
        return $"Sub Id: {SubscriptionID}, Source: {SourceID}, Name: {Name}, Acknowledged: {Acknowledged}";
    }
}
