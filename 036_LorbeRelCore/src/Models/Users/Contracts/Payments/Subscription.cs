/*
 * JSON model of a payment subscription, with each snake_case key mapped to a property by
 * Newtonsoft. The three timestamps are nullable and can hold a JSON null, while a key missing from
 * the JSON leaves the int and decimal fields at zero.
 */
using System;
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts.Payments
{
    public class Subscription
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("merchant_id")]
        public int MerchantId { get; set; }

        [JsonProperty("next_payment_at")]
        public DateTime? NextPaymentAt { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The billing period is split into this count and the unit string in FrequencyUnit.
        /// </summary>
        [JsonProperty("frequency_interval")]
        public int FrequencyInterval { get; set; }

        [JsonProperty("frequency_unit")]
        public string FrequencyUnit { get; set; }
    }
}
