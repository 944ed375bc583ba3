/*
 * Pairs a GUID key with a timestamp.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Service.Contracts.Models.Settings
{
    public class PeriodicTasksTime
    {
        /// <summary>
        /// The configuration binder matches this and Timestamp to the lowercase keys "key" and
        /// "timestamp", not the property names.
        /// </summary>
        [ConfigurationKeyName("key")]
        public Guid Key { get; set; }

        [ConfigurationKeyName("timestamp")]
        public DateTime Timestamp { get; set; }
    }
}
