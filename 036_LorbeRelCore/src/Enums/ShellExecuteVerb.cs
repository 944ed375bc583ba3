/*
 * Shell launch verbs, each except Default tagged with its lowercase verb text through
 * MultiDescription.
 */
using LorbeRel.Core.Attributes;

namespace LorbeRel.Core.Enums;

public enum ShellExecuteVerb
{
    [MultiDescription("open")]
    Open,
    [MultiDescription("runas")]
    RunAs,
    [MultiDescription("find")]
    Find,
    [MultiDescription("edit")]
    Edit,
    [MultiDescription("print")]
    Print,
    [MultiDescription("properties")]
    Properties,

    // Members the application's callers use
    Default
}
