/*
 * Json.NET contract for a subscription in which every value-type member is nullable, so a missing
 * or null JSON key leaves it null rather than 0 or the enum's default. Recurrence is split into a
 * numeric interval and a text unit.
 */
using System;
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts.Subscriptions
{
    public class Subscription
    {
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("merchant_id")]
        public int? MerchantId { get; set; }

        [JsonProperty("next_payment_at")]
        public DateTime? NextPaymentAt { get; set; }

        /// <summary>
        /// Decimal keeps the amount exact, with no binary floating-point rounding.
        /// </summary>
        [JsonProperty("amount")]
        public decimal? Amount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("status")]
        public SubscriptionStatus? Status { get; set; }

        [JsonProperty("frequency_interval")]
        public int? FrequencyInterval { get; set; }

        [JsonProperty("frequency_unit")]
        public string FrequencyUnit { get; set; }
    }
}
