/*
 * BasicItem whose constructor tags it with the Headline content type.
 */
#nullable enable
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class Headline : BasicItem
{
    public Headline()
    {
        Type = Enums.ContentType.Headline;
    }
}
