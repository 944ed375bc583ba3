/*
 * Base for stored items, giving each one the Guid Id used for lookups and deletes.
 */
using System;
using LiteDB;

namespace ThreatProtectionService.Infrastructure.LocalDatabase;

public class LiteDbItem
{
    public Guid Id { get; set; }
}
