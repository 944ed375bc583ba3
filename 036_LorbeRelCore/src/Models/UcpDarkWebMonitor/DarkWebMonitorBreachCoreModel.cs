/*
 * Maps a breach entry from its JSON form, binding snake_case names such as source_id and leaks
 * onto the struct's properties for System.Text.Json. Equality and the text form are built from
 * field values and both leave out the leak list.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.UcpDarkWebMonitor;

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

    /// <summary>
    /// The JSON name is leaks, not compromised_data.
    /// </summary>
    [JsonPropertyName("leaks")]
    public string[] CompromisedData { get; set; }

    /// <summary>
    /// Matches only another instance of this struct whose source, subscription, name, description
    /// and acknowledged flag are equal, with ordinal string comparison. CompromisedData is not
    /// compared, so two entries with different leak lists count as equal.
    /// </summary>
    public override readonly bool Equals(object? obj)
    {
        if (obj is DarkWebMonitorBreachCoreModel model)
        {
            return model.SourceID == SourceID &&
                   model.SubscriptionID == SubscriptionID &&
                   model.Name == Name &&
                   model.Description == Description &&
                   model.Acknowledged == Acknowledged;
        }
        return false;
    }

    public override readonly string ToString()
    {
        // Leaves out the description and leak list.
        return $"Sub Id: {SubscriptionID}, Source: {SourceID}, Name: {Name}, Acknowledged: {Acknowledged}";
    }
}
