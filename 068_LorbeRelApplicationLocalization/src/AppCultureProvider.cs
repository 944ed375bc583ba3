namespace LorbeRel.Application.Localization;

/// <summary>
/// Provides the application UI culture.
/// </summary>
public static class AppCultureProvider
{
    /// <summary>
    /// Gets or sets the culture.
    /// </summary>
    /// <value>The culture.</value>
    public static System.Globalization.CultureInfo Culture
    {
        // Null until a culture is first set. Setting it changes the UI culture of every thread
        // that has not set its own.
        get => System.Globalization.CultureInfo.DefaultThreadCurrentUICulture;

        set => System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = value;
    }
}
