/*
 * Popup of extra actions for one meshnet device: switching whether MagicDNS is the primary
 * address, and copying the device IP or the MagicDNS name to the clipboard. The constructor
 * captures the placement target, the two strings to copy and the current priority, which sets the
 * label text once. Each action calls OnClosed before doing its work.
 */
using System.Windows;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Meshnet;
using Translations = LorbeRel.Resources.Properties.Translations;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Popups
{
    public class MeshnetMoreOptionsPopupViewModel : MeshnetPopupBase
    {
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;

        private string _magicDnsPriorityText;

        private readonly string _deviceIp;

        private readonly string _magicDns;

        public MeshnetMoreOptionsPopupViewModel(object target, IEventFacade eventFacade, IAppSettingsManager appSettingsManager, bool isMagicDnsCurrentlyPrimary, string deviceIp, string magicDns)
            : base(eventFacade)
        {
            PopupPlacementTarget = target;
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;

            SetIsActive(true);
            SetMagicDnsPriorityText(isMagicDnsCurrentlyPrimary);

            _deviceIp = deviceIp;
            _magicDns = magicDns;
        }

        public string MagicDnsPriorityText
        {
            get => _magicDnsPriorityText;
            set => Set(ref _magicDnsPriorityText, value);
        }

        private void SetMagicDnsPriorityText(bool isMagicDnsCurrentlyPrimary)
        {
            // The label offers the opposite of the current state; for example, true shows the
            // make-secondary text.
            MagicDnsPriorityText = isMagicDnsCurrentlyPrimary
                ? Translations.MakeMagicDnsSecondary
                : Translations.MakeMagicDnsPrimary;
        }

        public void ChangeMagicDnsPriority()
        {
            OnClosed();
            // Inverts the saved flag instead of using the constructor value, so the stored setting
            // always flips. The message that follows lets other views react to the new priority.
            _appSettingsManager.Save(s => s.IsMagicDnsPrimary = !s.IsMagicDnsPrimary);
            _eventFacade.PublishOnUIThreadAsync(new MeshnetMagicDnsPriorityChangedMessage());
        }

        public void CopyDeviceIp()
        {
            OnClosed();
            Clipboard.SetText(_deviceIp);
        }

        public void CopyMagicDns()
        {
            OnClosed();
            Clipboard.SetText(_magicDns);
        }
    }
}
