/*
 * Flags whether a password reset operation is currently in progress.
 */
namespace LorbeRel.Core.Messages.Login
{
    public struct PasswordResetBusy
    {
        public PasswordResetBusy(bool isBusy)
        {
            IsBusy = isBusy;
        }

        public bool IsBusy { get; }
    }
}
