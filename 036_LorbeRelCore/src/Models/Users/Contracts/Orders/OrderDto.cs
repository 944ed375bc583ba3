/*
 * Json.NET contracts for an order and the plans it contains, with snake_case JSON keys mapped onto
 * properties. Timestamps and RemoteId are nullable, so a missing or null JSON value leaves them
 * null, while a missing int or bool falls back to 0 or false. Status binds straight to OrderStatus
 * with no converter attribute.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LorbeRel.Core.Models.Users.Contracts.Orders
{
    public class Order
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("started_at")]
        public DateTime? StartedAt { get; set; }

        [JsonProperty("expired_at")]
        public DateTime? ExpiredAt { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("main")]
        public int Main { get; set; }

        [JsonProperty("status")]
        public OrderStatus Status { get; set; }

        [JsonProperty("plans")]
        public List<Plan> Plans { get; set; }

        /// <summary>
        /// RemoteId is a long, wider than the int ids used elsewhere in these contracts.
        /// </summary>
        [JsonProperty("remote_id")]
        public long? RemoteId { get; set; }
    }

    public class Plan
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// Cost is kept as text, not a number, so any arithmetic needs parsing first.
        /// </summary>
        [JsonProperty("cost")]
        public string Cost { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }
    }
}
