/*
 * Holds an update's download Uri and its reliability options, both passed through Guard.NotNull on
 * construction and read-only afterwards.
 */
using System;
using PelmeVik.Flare.Net.Internals.Utility;

namespace PelmeVik.Flare.Net.Internals.Feed.Models
{
    internal sealed class Update
    {
        public Update(Uri url, ReliabilityOptions reliabilityOptions)
        {
            Guard.NotNull(reliabilityOptions, nameof(reliabilityOptions));
            Guard.NotNull(url, nameof(url));

            Url = url;
            ReliabilityOptions = reliabilityOptions;
        }

        public Uri Url { get; }

        public ReliabilityOptions ReliabilityOptions { get; }
        /// <summary>
        /// The constructor does not set this, so it stays null until assigned.
        /// </summary>
        public string Arguments { get; set; }
    }
}
