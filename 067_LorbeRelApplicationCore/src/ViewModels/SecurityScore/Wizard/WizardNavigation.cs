/*
 * Step direction with implicit values Back = -1, Current = 0 and Next = 1.
 */
namespace LorbeRel.Application.Core.ViewModels.SecurityScore.Wizard
{
    public enum WizardNavigation
    {
        Back = -1,
        Current,
        Next
    }
}
