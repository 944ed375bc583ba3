namespace LorbeRel.Core.Models.NotificationCenter.Contracts
{
    /// <summary>
    /// The default value is Unknown, so any unrecognized content type falls back to it.
    /// </summary>
    public enum ContentType
    {
        Unknown, 
        Image,
        BodyText,
        Headline,

        // Members the application's callers use
        Body
    }
}
