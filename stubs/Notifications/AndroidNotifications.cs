// Stand-in for the local-notification plug-in's AndroidNotifications (Velnotia.Notifications): keeps
// the list of scheduled notifications instead of handing them to Android. Scheduling adds one or
// replaces the one with the same id; cancelling removes it.
using System.Collections.Generic;

namespace Velnotia.Notifications
{
    public static class AndroidNotifications
    {
        public static readonly List<NotificationInstance> scheduled = new List<NotificationInstance>();

        public static void scheduleNotification(NotificationInstance notification)
        {
            cancelNotification(notification.id);
            scheduled.Add(notification);
        }

        public static void cancelNotification(int id)
        {
            scheduled.RemoveAll(n => n.id == id);
        }
    }
}
