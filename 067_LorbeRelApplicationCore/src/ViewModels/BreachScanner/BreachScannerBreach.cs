/*
 * Copies one scanner breach record into a bindable object for the breach list. All values are
 * taken once in the constructor, so later changes to the record do not reach this object.
 */
namespace LorbeRel.Application.Core.ViewModels.BreachScanner;

using System;
using System.Linq;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Models.BreachScanner;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

public class BreachScannerBreach : PropertyChangedBase
{
    public BreachScannerBreach(BreachScannerBreaches breach)
    {
        SourceID = breach.SourceID;
        SubscriptionID = breach.SubscriptionID;
        Name = breach.Name;
        Description = breach.Description;
        Acknowledged = breach.Acknowledged;
        var leaks = string.Join(", ", breach.Leaks);
        // The leak types are joined with commas, for example two types give "A, B", and passed to
        // the data-types translation. An empty list gives an empty string, not translated text.
        Leaks = string.IsNullOrEmpty(leaks) ? string.Empty : TranslationKeys.BreachScanner_DataTypes.GetValue(leaks);
        // Name must not be null here, because Trim is called on it.
        ImageUrl = string.Format(ConstResources.BreachScannerBreachIconUrlStart, Name.Trim());
    }

    public int SourceID { get; set; }
    public int SubscriptionID { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Acknowledged { get; set; }
    public string Leaks { get; set; }
    public string ImageUrl { get; set; }
}
