/*
 * Holds the thank-you notification's heading, set at construction, and raises a change
 * notification only when a different string is assigned; ToString returns that heading.
 */
using System;
using Caliburn.Micro;

#nullable enable
namespace LorbeRel.Application.ViewModels.Connection.Notifications.ConnectionRating;

public class ConnectionRatingThankYouNotificationViewModel : PropertyChangedBase
{
    private string heading;

    public ConnectionRatingThankYouNotificationViewModel(string heading)
    {
        this.heading = heading;
    }

    public string Heading
    {
        get => heading;
        set
        {
            if (string.Equals(heading, value, StringComparison.Ordinal))
            {
                return;
            }

            heading = value;
            NotifyOfPropertyChange(nameof(Heading));
        }
    }

    public override string ToString() => Heading;
}
