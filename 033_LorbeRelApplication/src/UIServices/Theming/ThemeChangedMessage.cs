/*
 * A UI event message that carries one Theme, set at construction and read-only afterwards.
 */
using Melranex.UI.Controls.Theming;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.UIServices.Theming;

public sealed class ThemeChangedMessage : IUiEvent
{
    public Theme Theme { get; }

    public ThemeChangedMessage(Theme theme)
    {
        Theme = theme;
    }
}
