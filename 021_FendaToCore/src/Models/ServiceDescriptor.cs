/*
 * Data holder for a named service's status and its active time span.
 */
namespace FendaTo.Core.Models;

using System;

public class ServiceDescriptor
{
    public string Name { get; set; }
    public DateTime StartsAt { get; set; }
    public DateTime EndsAt { get; set; }
    public string Status { get; set; }
}
