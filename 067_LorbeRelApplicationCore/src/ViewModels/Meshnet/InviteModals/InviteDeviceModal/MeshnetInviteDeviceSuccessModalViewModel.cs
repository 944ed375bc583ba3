/*
 * Backs the confirmation shown after an invite is sent: it keeps the invited e-mail and the
 * current theme, and raises CloseClicked when Close is called, leaving the actual closing to
 * whoever subscribes.
 */
using System;
using LorbeRel.Application.Core.Services.Theming;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.InviteModals.InviteDeviceModal
{
    public class MeshnetInviteDeviceSuccessModalViewModel : ThemeAwareScreen
    {
        public event EventHandler CloseClicked;
        
        public MeshnetInviteDeviceSuccessModalViewModel(string email, IThemeManager themeManager)
        {
            Email = email;
            CurrentTheme = themeManager.GetCurrentTheme();
        }

        public string Email { get; set; }

        public void Close()
        {
            CloseClicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
