/*
 * Localized list row for a split tunneling mode; the base class receives the mode for its text,
 * and the row keeps it so a selection maps back to the mode.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.SplitTunneling;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class SplitTunnelingModeListEntry : LocalizableEnumListEntry
{
    public SplitTunnelingModeListEntry(SplitTunnelingMode splitTunnelingMode, ITranslationProvider translationProvider)
        : base(translationProvider, splitTunnelingMode)
    {
        SplitTunnelingMode = splitTunnelingMode;
    }

    public SplitTunnelingMode SplitTunnelingMode { get; }
}
