/*
 * Holds the card layout state, which is read through State and changed by SetState.
 */
namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels
{
    public interface ICardLayoutStateController
    {
        CardLayoutState State { get; }

        void SetState(CardLayoutState cardLayoutState);
    }
}
