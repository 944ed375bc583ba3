/*
 * JSON-mapped record of one breach entry, binding snake_case names through JsonPropertyName, with
 * value equality over its scalar fields.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.BreachScanner;

public struct BreachScannerBreaches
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
    public string[] Leaks { get; set; }

    /// <summary>
    /// Two breaches are equal when the source, subscription, name, description and acknowledged
    /// flag all match; Leaks takes no part, so entries with different leak arrays still compare
    /// equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is BreachScannerBreaches breach)
        {
            return breach.SourceID == SourceID
                && breach.SubscriptionID == SubscriptionID
                && breach.Name == Name
                && breach.Description == Description
                && breach.Acknowledged == Acknowledged;
        }

        return false;
    }
}
