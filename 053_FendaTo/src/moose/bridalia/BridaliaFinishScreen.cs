namespace moose.bridalia;

/// <summary>
/// The screen the app shows when startup finishes.
/// </summary>
public enum BridaliaFinishScreen
{
    Home,
    Login
}
