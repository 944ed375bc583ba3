namespace LorbeRel.Core.Models.Notifications.Settings
{
    /// <summary>
    /// Event carrying a troubleshooter name and a button name. Both are required by the constructor
    /// and cannot change afterwards.
    /// </summary>
    public class MyAccountTroubleshooterButtonClickedNotification : Event
    {
        public string Name { get; }
        public string ButtonName { get; }

        public MyAccountTroubleshooterButtonClickedNotification(string name, string buttonName)
        {
            Name = name;
            ButtonName = buttonName;
        }
    }
}
