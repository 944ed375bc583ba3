/*
 * Attribute that stores one order field name in a public readonly field, fixed at construction.
 */
using System;

namespace LorbeRel.Core.Models.LocalDatabase
{
    public class OrderFieldAttribute : Attribute
    {
        public readonly string NameOfOrderField;

        public OrderFieldAttribute(string nameOfOrderField)
        {
            NameOfOrderField = nameOfOrderField;
        }
    }
}
