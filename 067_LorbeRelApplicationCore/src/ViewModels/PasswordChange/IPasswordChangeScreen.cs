using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.PasswordChange;

/// <summary>
/// A step in the password change flow.
/// </summary>
public interface IPasswordChangeScreen
{
    /// <summary>
    /// Represents the action to be performed when the primary button is clicked.
    /// </summary>
    Task PrimaryScreenAction();

    /// <summary>
    /// The label for the screen's primary action.
    /// </summary>
    string PrimaryActionLabel { get; }
}
