namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Event carrying a single name string, set at construction and read-only afterwards.
    /// </summary>
    public class MyAccountTroubleshooterShownNotification : Event
    {
        public string Name { get; }

        public MyAccountTroubleshooterShownNotification(string name)
        {
            Name = name;
        }
    }
}
