namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    /// <summary>
    /// Shows notification center messages inside the app (banners, full screen, popups, deep links).
    /// </summary>
    public interface IInAppNotificationPresenter : INotificationPresenter
    {
    }
}
