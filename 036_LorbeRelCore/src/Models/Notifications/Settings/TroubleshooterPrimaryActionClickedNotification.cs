namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Event carrying a troubleshooter name and the name of its primary action. Both are required
    /// by the constructor and read-only afterwards.
    /// </summary>
    public class TroubleshooterPrimaryActionClickedNotification : Event
    {
        public string TroubleshooterName { get; }
        public string ActionName { get; }

        public TroubleshooterPrimaryActionClickedNotification(string troubleshooterName, string actionName)
        {
            TroubleshooterName = troubleshooterName;
            ActionName = actionName;
        }
    }
}
