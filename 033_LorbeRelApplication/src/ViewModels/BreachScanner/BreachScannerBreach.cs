/*
 * Wraps one breach record as a bindable view model. The constructor copies the source ID,
 * subscription ID, name, description and acknowledged flag from the model, then derives two
 * display strings: a translated leak list and an icon address. Each setter returns early when the
 * value is unchanged, so a change notification is raised only on a real change.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.ViewModels.BreachScanner;

public class BreachScannerBreach : PropertyChangedBase
{
    private int _sourceID;
    private int _subscriptionID;
    private string _name;
    private string _description;
    private bool _acknowledged;
    private string _leaks;
    private string _imageUrl;

    /// <summary>
    /// Name must be non-null after assignment because the icon address calls Trim on it. The
    /// model's Leaks must also be non-null for string.Join.
    /// </summary>
    public BreachScannerBreach(BreachScannerBreaches breach)
    {
        SourceID = breach.SourceID;
        SubscriptionID = breach.SubscriptionID;
        Name = breach.Name;
        Description = breach.Description;
        Acknowledged = breach.Acknowledged;

        // Joins the leak entries with a comma and a space, so ["Email", "Password"] becomes
        // "Email, Password". An empty collection gives an empty string.
        var leaksStr = string.Join(", ", breach.Leaks);

        // An empty list skips translation and leaves Leaks empty. Otherwise the joined text is
        // passed as an argument to the BreachScannerLeaks translation lookup.
        Leaks = string.IsNullOrEmpty(leaksStr) ? string.Empty : TranslationKeys.BreachScannerLeaks.GetValue(leaksStr);
        // The trimmed name goes into the icon format string, so leading or trailing spaces in the
        // name never reach the address.
        ImageUrl = string.Format(ConstResources.BreachScannerBreachIconUrlStart, Name.Trim());
    }

    public int SourceID
    {
        get => _sourceID;
        set
        {
            if (_sourceID == value)
            {
                return;
            }

            _sourceID = value;
            NotifyOfPropertyChange(nameof(SourceID));
        }
    }

    public int SubscriptionID
    {
        get => _subscriptionID;
        set
        {
            if (_subscriptionID == value)
            {
                return;
            }

            _subscriptionID = value;
            NotifyOfPropertyChange(nameof(SubscriptionID));
        }
    }

    public string Name
    {
        get => _name;
        set
        {
            // Ordinal comparison, so a change only in letter case still counts as a change and
            // notifies.
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
            NotifyOfPropertyChange(nameof(Name));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            if (string.Equals(_description, value, StringComparison.Ordinal))
            {
                return;
            }

            _description = value;
            NotifyOfPropertyChange(nameof(Description));
        }
    }

    public bool Acknowledged
    {
        get => _acknowledged;
        set
        {
            if (_acknowledged == value)
            {
                return;
            }

            _acknowledged = value;
            NotifyOfPropertyChange(nameof(Acknowledged));
        }
    }

    public string Leaks
    {
        get => _leaks;
        set
        {
            if (string.Equals(_leaks, value, StringComparison.Ordinal))
            {
                return;
            }

            _leaks = value;
            NotifyOfPropertyChange(nameof(Leaks));
        }
    }

    public string ImageUrl
    {
        get => _imageUrl;
        set
        {
            if (string.Equals(_imageUrl, value, StringComparison.Ordinal))
            {
                return;
            }

            _imageUrl = value;
            NotifyOfPropertyChange(nameof(ImageUrl));
        }
    }
}
