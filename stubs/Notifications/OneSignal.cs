// Stand-in for the OneSignal push SDK's OneSignal: Init keeps the app id, the Google project number and
// the handler for received notifications; nothing is registered anywhere (no network).
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static string appId;
    public static string googleProjectNumber;
    public static NotificationReceived notificationDelegate;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        OneSignal.appId = appId;
        OneSignal.googleProjectNumber = googleProjectNumber;
        notificationDelegate = inNotificationDelegate;
    }
}
