/*
 * Server specification entry with an identifier, a title and a list of values, where Values starts
 * as an empty array.
 */
using System;

namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerSpecification
{
    public int Id { get; set; }

    public string Identifier { get; set; }

    public string Title { get; set; }

    public Value[] Values { get; set; } = Array.Empty<Value>();
}
