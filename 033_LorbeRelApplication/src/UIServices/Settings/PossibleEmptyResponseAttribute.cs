/*
 * Declares a marker attribute with no members that can be applied only to methods.
 */
using System;

namespace LorbeRel.Application.UIServices.Settings
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PossibleEmptyResponseAttribute : Attribute
    {
    }
}
