// Stand-in for Unity Mobile Notifications on Android (Unity.Notifications.Android
// AndroidNotificationCenter, AndroidNotificationChannel, AndroidNotification, Importance):
// records the channels and the notifications scheduled, with increasing ids, and logs what is
// scheduled and cancelled. Nothing is ever shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        Default
    }

    public struct AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Importance Importance { get; set; }
        public string Description { get; set; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
        public DateTime FireTime { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        private static readonly Dictionary<string, AndroidNotificationChannel> Channels =
            new Dictionary<string, AndroidNotificationChannel>();

        private static readonly Dictionary<int, AndroidNotification> ScheduledById = new Dictionary<int, AndroidNotification>();
        private static int _lastId;

        /// The notifications sent and not cancelled yet, by id: pending ones (FireTime ahead) and
        /// those whose time has come (they would be in the tray). For tests to check.
        public static IReadOnlyDictionary<int, AndroidNotification> Scheduled => ScheduledById;

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            Channels[channel.Id] = channel;
            Debug.Log("[Notifications] RegisterNotificationChannel: " + channel.Id + " '" + channel.Name + "'");
        }

        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            if (!Channels.ContainsKey(channelId))
                Debug.LogWarning("[Notifications] SendNotification: channel " + channelId + " is not registered");
            var id = ++_lastId;
            ScheduledById[id] = notification;
            Debug.Log("[Notifications] SendNotification: id=" + id + "; channel=" + channelId + "; at " +
                      notification.FireTime + "; '" + notification.Title + "' / '" + notification.Text + "'");
            return id;
        }

        /// Cancels a pending notification (one whose FireTime is still ahead).
        public static void CancelNotification(int id)
        {
            var found = ScheduledById.TryGetValue(id, out var notification) && notification.FireTime > DateTime.Now;
            if (found) ScheduledById.Remove(id);
            Debug.Log("[Notifications] CancelNotification: id=" + id + (found ? "" : " (none pending)"));
        }

        /// Removes a notification whose time has come (from the tray).
        public static void CancelDisplayedNotification(int id)
        {
            var found = ScheduledById.TryGetValue(id, out var notification) && notification.FireTime <= DateTime.Now;
            if (found) ScheduledById.Remove(id);
            Debug.Log("[Notifications] CancelDisplayedNotification: id=" + id + (found ? "" : " (none displayed)"));
        }
    }
}
