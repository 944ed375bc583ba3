/*
 * Base for side panel list rows that have a connect button. Every constructor turns the left icon
 * on, and subclasses pick the icon through ParseLeftIcon.
 */
using System;
using Melranex.UI.Controls.Controls;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common.Lists;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public abstract class SidePanelConnectable : ListEntryWithButton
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

        protected virtual void ParseLeftIcon(string countryName)
        {
            // Spaces are removed and the name is matched against the flag enum ignoring case, so
            // "united kingdom" would match a member named UnitedKingdom. When nothing matches, the
            // plain icon is set to None and the flag is left unchanged.
            if (Enum.TryParse(countryName.Replace(" ", ""), ignoreCase: true, out Melranex.UI.Controls.Controls.Icons.FlagIconType type))
            {
                LeftFlagIconType = type;
                return;
            }

            LeftIconType = Melranex.UI.Controls.Controls.Icons.IconTypes.None;
        }
    }
}
