using System;
using Mafia.App.Ui.Prizes;
using Mafia.App.Wanted;
using Mafia.Library.Common.Context;
using Unity.Notifications.Android;
using UnityEngine;

namespace Mafia.App
{
    public static class NotificationController
    {
        /// <summary>
        /// Cancels any earlier daily reminder first, so only one stays scheduled; its id is kept in
        /// PlayerPrefs across sessions.
        /// </summary>
        public static void SetDailyNotification()
        {
            RemoveDailyNotification();
            AndroidNotificationChannel notificationChannel = new AndroidNotificationChannel()
            {
                Id = "daily_channel_id",
                Name = "Default Channel",
                Importance = Importance.Default,
                Description = "Generic notifications",
            };
            // The channel must be registered before a notification is sent on it; registering the
            // same id again replaces its settings.
            AndroidNotificationCenter.RegisterNotificationChannel(notificationChannel);
            AndroidNotification notification = new AndroidNotification
            {
                Title = LocaleHelper.GetText("daily_prize_notification_title"),
                Text = LocaleHelper.GetText("daily_prize_notification_message"),
                LargeIcon = "icon_bonus",
                SmallIcon = "icon_small",
                FireTime = DailyPrizeUtils.NextPrizeLocalTime()
            };
            var id = AndroidNotificationCenter.SendNotification(notification, "daily_channel_id");
            // Stored so the next call, or RemoveDailyNotification, can cancel this one by id.
            PlayerPrefs.SetInt("daily_notification_id", id);
        }

        /// <summary>
        /// Schedules a reminder for the end of the current hunt, and only while that hunt is still
        /// counting down.
        /// </summary>
        public static void SetWantedNotification()
        {
            RemoveWantedNotification();
            AndroidNotificationChannel notificationChannel = new AndroidNotificationChannel()
            {
                Id = "mafia_channel_wanted",
                Name = "Mafia wanted chanel",
                Importance = Importance.Default,
                Description = "Generic notifications",
            };
            AndroidNotificationCenter.RegisterNotificationChannel(notificationChannel);
            var person = WantedUtils.GetCurrentPerson();
            var currentTime = DateTime.UtcNow.Ticks;

            // Start time and duration are UTC ticks; a hunt already finished gets no reminder, and
            // the old one is still cancelled above.
            if (person != null && person.OperationStartTime + person.Duration - currentTime > 0)
            {
                AndroidNotification notification = new AndroidNotification
                {
                    Title = LocaleHelper.GetText("wanted_notification_title"),
                    Text = LocaleHelper.GetText("wanted_notification_message"),
                    LargeIcon = "icon_hunt",
                    SmallIcon = "icon_small",
                    FireTime = new DateTime(person.OperationStartTime + person.Duration).ToLocalTime()
                };
                var id = AndroidNotificationCenter.SendNotification(notification, "mafia_channel_wanted");
                PlayerPrefs.SetInt("wanted_notification_id", id);
            }
        }

        /// <summary>
        /// Cancels the scheduled reminder and also clears it from the tray if it has already fired.
        /// </summary>
        public static void RemoveWantedNotification()
        {
            // With no stored id, GetInt returns 0, so cancelling uses id 0.
            AndroidNotificationCenter.CancelNotification(PlayerPrefs.GetInt("wanted_notification_id"));
            HideWantedNotification();
        }

        public static void RemoveDailyNotification()
        {
            AndroidNotificationCenter.CancelNotification(PlayerPrefs.GetInt("daily_notification_id"));
            HideDailyNotification();
        }

        public static void HideDailyNotification()
        {
            AndroidNotificationCenter.CancelDisplayedNotification(PlayerPrefs.GetInt("daily_notification_id"));
        }

        public static void HideWantedNotification()
        {
            AndroidNotificationCenter.CancelDisplayedNotification(PlayerPrefs.GetInt("wanted_notification_id"));
        }
    }
}
