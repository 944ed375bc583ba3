/*
 * Names a side panel group by a translation key and keeps the displayed name in step with the
 * current language. Two descriptors are equal when their keys match, so separately created
 * descriptors for the same group compare equal.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.SidePanel
{
    public class SidePanelGroupDescriptor : PropertyChangedBase, IEquatable<SidePanelGroupDescriptor>
    {
        private readonly TranslationKeys _group;
        private string _name;

        public SidePanelGroupDescriptor(TranslationKeys group, ITranslationProvider translationProvider)
        {
            _group = group;
            Name = group.GetValue();
            // Re-reads the translation whenever the language changes and raises a property change
            // so bound headers update.
            translationProvider.ExecuteOnLanguageChanged(() => Name = group.GetValue());
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }

        public override bool Equals(object obj) => Equals(obj as SidePanelGroupDescriptor);
        public bool Equals(SidePanelGroupDescriptor other) => other is not null && other._group == _group;
        public override int GetHashCode() => StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name);
    }
}
