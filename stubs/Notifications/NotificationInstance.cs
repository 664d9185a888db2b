// Stand-in for the local-notification plug-in's NotificationInstance (Velnotia.Notifications): one
// notification's settings; Print logs them.
using System;
using UnityEngine;

namespace Velnotia.Notifications
{
    [Serializable]
    public class NotificationInstance
    {
        public int id;
        public string title;
        public string body;
        public string ticker;
        public TimeSpan delay;
        public string sound;
        public string smallIcon;
        public bool alertOnlyOnce;
        public bool autoCancel;

        internal NotificationInstance Clone()
        {
            return (NotificationInstance)MemberwiseClone();
        }

        public void Print()
        {
            Debug.Log("Notification " + id + ": title=" + title + ", body=" + body + ", ticker=" + ticker
                + ", delay=" + delay + ", sound=" + sound + ", icon=" + smallIcon
                + ", alertOnlyOnce=" + alertOnlyOnce + ", autoCancel=" + autoCancel);
        }
    }
}
