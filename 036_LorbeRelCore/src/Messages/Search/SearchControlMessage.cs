/*
 * Forwards search navigation keys as three flags: up, down and enter. Several can be true at once,
 * since nothing in the constructor makes them exclusive.
 */
namespace LorbeRel.Core.Messages.Search
{
    public struct SearchControlMessage
    {
        public SearchControlMessage(bool upKeyPressed, bool downKeyPressed, bool enterKeyPressed)
        {
            UpKeyPressed = upKeyPressed;
            DownKeyPressed = downKeyPressed;
            EnterKeyPressed = enterKeyPressed;
        }

        public bool UpKeyPressed { get; }

        public bool DownKeyPressed { get; }

        public bool EnterKeyPressed { get; }
    }
}
