/*
 * Exposes one translation key as a bindable Value that re-reads the translation on every get. It
 * raises PropertyChanged for Value whenever the language changes, so bindings fetch the new text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using TranslationManager = LorbeRel.Application.Localization.TranslationManager;

namespace LorbeRel.Application.Core.Services.Localization.LanguageChangedEventManagement
{
    public class TranslationData : IWeakEventListener, INotifyPropertyChanged
    {
        private readonly string _key;

        public event PropertyChangedEventHandler PropertyChanged;

        public TranslationData(string key)
        {
            _key = key;
            // Registered as a weak listener, so the TranslationManager singleton does not keep
            // this object from being collected; the finalizer then removes the registration.
            LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
        }

        ~TranslationData()
        {
            LanguageChangedEventManager.RemoveListener(TranslationManager.Instance, this);
        }

        public object Value => TranslationManager.Instance.Translate(_key);

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Returning false tells WeakEventManager that an event from another manager was not
            // handled.
            if (managerType != typeof(LanguageChangedEventManager))
            {
                return false;
            }

            OnLanguageChanged(sender, e);
            return true;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }
    }
}
