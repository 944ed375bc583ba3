/*
 * Json.NET contracts for a payment: its status, amount, currency and provider, the payer, and the
 * linked subscription. PaymentRoot has no JsonProperty attribute, so its Payment property binds by
 * Json.NET's default name matching, which ignores case when reading.
 */
using System;
using Newtonsoft.Json;
using LorbeRel.Core.Models.Users.Contracts.Subscriptions;

namespace LorbeRel.Core.Models.Users.Contracts.Payments
{
    public class Payer
    {
        /// <summary>
        /// Id reads the order_id key, so it holds an order id.
        /// </summary>
        [JsonProperty("order_id")]
        public long? Id { get; set; }
    }

    public class Payment
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("status")]
        public PaymentStatus Status { get; set; }

        /// <summary>
        /// Amount here is a float, while Subscription.Amount is a nullable decimal.
        /// </summary>
        [JsonProperty("amount")]
        public float Amount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("provider")]
        public string Provider { get; set; }

        [JsonProperty("payer")]
        public Payer Payer { get; set; }

        [JsonProperty("subscription")]
        public Subscription Subscription { get; set; }
    }

    public class PaymentRoot
    {
        public Payment Payment { get; set; }
    }
}
