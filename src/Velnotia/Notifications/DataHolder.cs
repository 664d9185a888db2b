/*
 * A serializable asset that holds a list of notification entries and an activity class name; print
 * logs each entry in order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Velnotia.Notifications
{
    [Serializable]
    public class DataHolder : ScriptableObject
    {
        public List<NotificationInstance> notifications = new List<NotificationInstance>();
        public string unityClass = "com.unity3d.player.UnityPlayerNativeActivity";

        public void print()
        {
            foreach (var s in notifications)
                s.Print();
        }
    }
}
