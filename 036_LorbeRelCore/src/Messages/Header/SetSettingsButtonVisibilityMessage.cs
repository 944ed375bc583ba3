/*
 * Tells the header whether to show its settings button, through the immutable Visible flag.
 */
namespace LorbeRel.Core.Messages.Header
{
    public sealed class SetSettingsButtonVisibilityMessage
    {
        public SetSettingsButtonVisibilityMessage(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; }
    }
}
