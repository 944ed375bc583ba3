/*
 * Holds one string key per class; each class tagged in these models passes its own type name.
 */
using System;
namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class DataTemplateAttribute : Attribute
{
    public DataTemplateAttribute(string key)
    {
        Key = key;
    }

    public string Key { get; }
}
