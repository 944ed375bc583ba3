/*
 * Tells the header whether its back button should be visible, through the immutable Visible flag.
 */
namespace LorbeRel.Core.Messages.Header
{
    public sealed class SetHeaderBackButtonVisibilityMessage
    {
        public SetHeaderBackButtonVisibilityMessage(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; }
    }
}
