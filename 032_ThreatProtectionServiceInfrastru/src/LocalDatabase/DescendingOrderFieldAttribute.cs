/*
 * Names the field that LiteDb<T> sorts list reads by, largest first, when placed on the stored
 * item type.
 */
using System;

namespace ThreatProtectionService.Infrastructure.LocalDatabase;

internal class DescendingOrderFieldAttribute : Attribute
{
    public readonly string NameOfOrderField;

    public DescendingOrderFieldAttribute(string nameOfOrderField)
    {
        NameOfOrderField = nameOfOrderField;
    }
}
