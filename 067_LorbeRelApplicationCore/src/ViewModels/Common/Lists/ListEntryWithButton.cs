/*
 * Base for list rows that carry a button. The text is either fixed or comes from a translatable
 * enum and is re-read when the language changes.
 */
using System;
using System.Windows.Controls;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Lists;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Common.Lists
{
    public abstract class ListEntryWithButton : ListEntryBase, IListEntryWithButton
    {
        private Button? _button;

        /// <summary>
        /// Holds a reference to the view's Button control and raises a change notification when it
        /// is replaced.
        /// </summary>
        public Button? Button
        {
            get => _button;
            set => Set(ref _button, value);
        }

        protected ListEntryWithButton(string text)
        {
            Text = text;
        }

        protected ListEntryWithButton(Enum translatableValue, ITranslationProvider translationProvider)
        {
            // Sets Text at once and again after each language change, so the row always shows the
            // current language.
            UpdateLocalization(translatableValue);

            translationProvider.ExecuteOnLanguageChanged(() => UpdateLocalization(translatableValue));
        }

        private void UpdateLocalization(Enum translatableValue)
        {
            // TranslationKeys values are resolved through GetValue; any other enum is resolved
            // through GetTranslation.
            Text = translatableValue is TranslationKeys key
                ? key.GetValue()
                : translatableValue.GetTranslation();
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
