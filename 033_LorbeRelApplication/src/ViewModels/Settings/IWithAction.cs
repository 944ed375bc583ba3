namespace LorbeRel.Application.ViewModels.Settings;

/// <summary>
/// A contract for objects that accept an action given as a string.
/// </summary>
public interface IWithAction
{
    void SetAction(string action);
}
