/*
 * Pairs a Comparator with a System.Version for a setting's app-version condition; NotRequired
 * returns Comparator.NotComparable with version 0.0.
 */
using FeatureConfig.Core.Enums;
using System;

namespace FeatureConfig.Core.Model
{
    public class VersionComparator
    {
        public VersionComparator(Comparator comparisonOperator, Version appVersion)
        {
            ComparisonOperator = comparisonOperator;
            AppVersion = appVersion;
        }

        public Comparator ComparisonOperator { get; set; }
        public Version AppVersion { get; set; }

        public static VersionComparator NotRequired()
        {
            return new VersionComparator(Comparator.NotComparable, Version.Parse("0.0"));
        }
    }
}
