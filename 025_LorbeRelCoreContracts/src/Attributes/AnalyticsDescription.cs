/*
 * A DescriptionAttribute subclass that hands its text unchanged to the base description.
 */
using System.ComponentModel;

namespace LorbeRel.Core.Contracts.Attributes;

public class AnalyticsDescription(string descriptions) : DescriptionAttribute(descriptions);
