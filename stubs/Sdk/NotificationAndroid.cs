// Stand-in for DRARITEC.NotificationAndroid: local notifications are scheduled in a list kept in memory; nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.NotificationAndroid
{
    public class Notification
    {
        /// <summary>Local time at which the notification is shown.</summary>
        public DateTime Time;
        public string Message;
    }

    public static class NotificationAndroidService
    {
        private static readonly List<Notification> Scheduled = new List<Notification>();
        private static bool _initialized;

        public static void Init() { _initialized = true; }

        public static void Create(Notification notification)
        {
            if (!_initialized) { Debug.LogError("[Notifications] Create before Init"); return; }
            if (notification == null) return;
            Scheduled.Add(notification);
            Debug.Log("[Notifications] scheduled at " + notification.Time.ToString("s") + ": " + notification.Message);
        }

        public static void CancelAllScheduledNotifications() { Scheduled.Clear(); }
    }
}
