// Stand-in for the local-notification plug-in's NotificationBuilder (Velnotia.Notifications): fluent
// setters that fill in a notification; build() gives the NotificationInstance.
using System;

namespace Velnotia.Notifications
{
    public class NotificationBuilder
    {
        readonly NotificationInstance notification = new NotificationInstance();

        public NotificationBuilder(int id, string title, string body)
        {
            notification.id = id;
            notification.title = title;
            notification.body = body;
        }

        public NotificationBuilder setTicker(string ticker)
        {
            notification.ticker = ticker;
            return this;
        }

        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce)
        {
            notification.alertOnlyOnce = alertOnlyOnce;
            return this;
        }

        public NotificationBuilder setDelay(TimeSpan delay)
        {
            notification.delay = delay;
            return this;
        }

        public NotificationBuilder setSound(string sound)
        {
            notification.sound = sound;
            return this;
        }

        public NotificationBuilder setSmallIcon(string smallIcon)
        {
            notification.smallIcon = smallIcon;
            return this;
        }

        public NotificationBuilder setAutoCancel(bool autoCancel)
        {
            notification.autoCancel = autoCancel;
            return this;
        }

        public NotificationInstance build()
        {
            return notification.Clone();
        }
    }
}
