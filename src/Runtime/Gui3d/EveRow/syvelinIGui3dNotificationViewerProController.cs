/// <summary>
/// Declares a viewer to which notifications are added with a title, text and an icon, and whose
/// read callback passes a cancelAll flag along with the sender.
/// </summary>
public delegate void syvelinGui3dNotificationViewerProEvent(syvelinIGui3dNotificationViewerProController sender, bool cancelAll);

public interface syvelinIGui3dNotificationViewerProController : syvelinIGui3dBaseController
{
    syvelinGui3dNotificationViewerProEvent onReadNotification { get; set; }
    void AddNotificationItem(string title, string text, IconModel icon);
}
