/*
 * Delivers TranslationManager LanguageChanged events to listeners through WPF's weak event
 * pattern, so the manager's event does not keep listeners alive. AddListener and RemoveListener go
 * through a single manager instance for this type. WeakEventManager calls StartListening when a
 * source gets its first listener and StopListening when it has none left. OnLanguageChanged
 * forwards each raised event to the registered listeners' ReceiveWeakEvent.
 */
using System;
using System.Windows;
using TranslationManager = LorbeRel.Application.Localization.TranslationManager;

namespace LorbeRel.Application.Core.Services.Localization.LanguageChangedEventManagement
{
    public class LanguageChangedEventManager: WeakEventManager
    {
        public static void AddListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }

        protected override void StartListening(object source)
        {
            // Sources that are not a TranslationManager are ignored, so no handler is attached for
            // them.
            var translationManager = source as TranslationManager;
            if (translationManager != null)
            {
                translationManager.LanguageChanged += OnLanguageChanged;
            }
        }

        protected override void StopListening(object source)
        {
            var translationManager = source as TranslationManager;
            if (translationManager != null)
            {
                translationManager.LanguageChanged -= OnLanguageChanged;
            }
        }

        /// <summary>
        /// Creates the manager on first use and registers it with SetCurrentManager, so later calls
        /// reuse the same instance.
        /// </summary>
        private static LanguageChangedEventManager CurrentManager
        {
            get
            {
                var managerType = typeof(LanguageChangedEventManager);
                if (GetCurrentManager(managerType) is not LanguageChangedEventManager manager)
                {
                    manager = new LanguageChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
    }
}
