/*
 * Holds the current card layout state for binding, and raises a change notification for State only
 * when SetState receives a value that differs from the current one.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels;

#nullable enable
public class CardLayoutStateController : PropertyChangedBase, ICardLayoutStateController
{
    private CardLayoutState state;

    public CardLayoutState State
    {
        get => state;

        private set
        {
            if (state == value)
            {
                return;
            }

            state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public void SetState(CardLayoutState cardLayoutState)
    {
        State = cardLayoutState;
    }
}
