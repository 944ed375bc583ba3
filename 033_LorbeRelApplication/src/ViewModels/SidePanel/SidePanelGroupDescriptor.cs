/*
 * Names a side panel group by a translation key and keeps that name current. It reads the
 * translated text at construction and registers a handler with the translation provider that
 * re-reads it on each language change; Name notifies only when the text differs. Two descriptors
 * are equal when their keys match, and Dispose removes the handler.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Caliburn.Micro;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.SidePanel
{
    [SuppressMessage("Minor Bug", "S2328:\"GetHashCode\" should not reference mutable fields", Justification = "We don't modify them outside object creation scope")]
    public class SidePanelGroupDescriptor : PropertyChangedBase, IEquatable<SidePanelGroupDescriptor>, IDisposable
    {
        private string _name;
        private readonly TranslationKeys _group;
        private readonly ITranslationProvider _translationProvider;
        /// <summary>
        /// Kept so that Dispose can unregister the same delegate instance that was registered.
        /// </summary>
        private readonly EventHandler _languageChangedHandler;

        public SidePanelGroupDescriptor(TranslationKeys group, ITranslationProvider translationProvider)
        {
            _group = group;
            // Captures the key rather than the text, so each language change fetches a fresh
            // translation.
            _languageChangedHandler = (o, e) => Name = group.GetValue();
            _translationProvider = translationProvider;
            Name = group.GetValue();
            _translationProvider.ExecuteOnLanguageChanged(_languageChangedHandler);
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange(nameof(Name));
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SidePanelGroupDescriptor);
        }

        public bool Equals(SidePanelGroupDescriptor other)
        {
            // Compares only the key; the current Name plays no part, and null or another type is
            // unequal.
            return other != null && other._group == _group;
        }

        public override int GetHashCode()
        {
            // Hashes the current translated name, ignoring case under the current culture.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name);
        }

        public void Dispose()
        {
            // Removes the language-change registration made in the constructor.
            _translationProvider.StopExecutingOnLanguageChanged(_languageChangedHandler);
        }
    }
}
