/*
 * Base for side panel entries that can connect. It adds a left-side flag icon to
 * ServerListEntryWithButton. Each constructor forwards to the matching base constructor and then
 * turns on ShowLeftIcon. Subclasses choose the flag either from a country name or from a country
 * code.
 */
using System;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Common.Lists;
using LorbeRel.Core.Extensions;
using LorbeRel.Application.Extensions;
using LorbeRel.Resources;

using Flag = Melranex.UI.Controls.Controls.Icons.FlagType;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    public abstract class SidePanelConnectable : ServerListEntryWithButton
    {
        protected SidePanelConnectable(string text) : base(text)
        {
            ShowLeftIcon = true;
        }

        protected SidePanelConnectable(Enum translatableValue, ITranslationProvider translationProvider) 
            : base(translatableValue, translationProvider)
        {
            ShowLeftIcon = true;
        }

        protected SidePanelConnectable(string text, string caption, int count, bool isVirtual, TranslationKeys serverVirtual,
            TranslationKeys citiesAvailable, ITranslationProvider translationProvider)
            : base(text, caption, count, isVirtual, serverVirtual, citiesAvailable, translationProvider)
        {
            ShowLeftIcon = true;
        }

        protected SidePanelConnectable(string text, string caption, bool isVirtual, TranslationKeys serverVirtual,
            ITranslationProvider translationProvider)
            : base(text, caption, isVirtual, serverVirtual, translationProvider)
        {
            ShowLeftIcon = true;
        }

        protected SidePanelConnectable(string text, bool isVirtual, TranslationKeys serverVirtual,
            ITranslationProvider translationProvider)
            : base(text, isVirtual, serverVirtual, translationProvider)
        {
            ShowLeftIcon = true;
        }

        protected virtual void ParseLeftIcon(string countryName)
        {
            // Strips spaces and apostrophes and parses case-insensitively, so "United Kingdom" is
            // tried as "UnitedKingdom"; a name that does not parse gives Flag.Unknown. countryName
            // must not be null, since Replace is called on it.
            LeftFlagIconType = Enum.TryParse(countryName.Replace(" ", "").Replace("'", ""), true, out Flag leftFlagIconType)
                ? leftFlagIconType
                : Flag.Unknown;
        }

        protected void ParseLeftIconByCountryCode(string countryCode)
        {
            // Matches the code against the enum's description values rather than member names; the
            // result for an unmatched code is up to that extension.
            LeftFlagIconType = countryCode.GetValueFromDescription<Flag>();
        }
    }
}
