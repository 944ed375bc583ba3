/*
 * Dialog view model built on the shared message-box base that adds one value: a reconnect-required
 * flag set once in the constructor and exposed read-only to the bound view.
 */
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

#nullable enable
namespace LorbeRel.Application.ViewModels.Settings.Connection.PostQuantumCryptography
{
    public class PostQuantumCryptographyDisclaimerViewModel : BaseMessageBoxViewModel
    {
        private bool _isReconnectRequired;

        public PostQuantumCryptographyDisclaimerViewModel(bool isReconnectRequired)
        {
            _isReconnectRequired = isReconnectRequired;
        }

        public bool IsReconnectRequired => _isReconnectRequired;
    }
}
#nullable disable
