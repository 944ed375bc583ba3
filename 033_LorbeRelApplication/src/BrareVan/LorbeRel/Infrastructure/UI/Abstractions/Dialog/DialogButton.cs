/*
 * One dialog button: its caption, empty by default, and an optional async callback that receives
 * DialogArgs.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogButton
{
    public string Content { get; init; } = string.Empty;

    public Func<DialogArgs, Task>? Callback { get; init; }
}
