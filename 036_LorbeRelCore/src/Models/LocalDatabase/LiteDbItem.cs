/*
 * Base class that gives each subclass a public, settable Guid Id property.
 */
using System;

namespace LorbeRel.Core.Models.LocalDatabase
{
    public class LiteDbItem
    {
        public Guid Id { get; set; }
    }
}
