/*
 * Schedules and cancels the Android daily-prize and manhunt reminders. Each Set method first
 * cancels both the scheduled and the displayed notification under the id saved in PlayerPrefs. It
 * then registers its channel, schedules a new notification and saves the new id. When no id has
 * been saved yet, GetInt yields 0 and id 0 is cancelled. Remove cancels the pending notification
 * and also clears it from the tray, while Hide only clears the displayed one.
 */
using System;
using Mafia.App.Ui.Prizes;
using Mafia.App.Wanted;
using Mafia.Library;
using LocatorContext = Mafia.Library.Common.Context;
using UnityEngine;
using Unity.Notifications.Android;

namespace Mafia.App
{
    public static class NotificationController {
        public static void SetDailyNotification()
        {
            RemoveDailyNotification();
        
            var channel = new AndroidNotificationChannel()
            {
                Id = "daily_channel_id",
                Name = "Default Channel",
                Importance = Importance.Default,
                Description = "Generic notifications",
            };
        
            AndroidNotificationCenter.RegisterNotificationChannel(channel);
        
            var notification = new AndroidNotification()
            {
                Title = LocatorContext.LocaleHelper.GetText("daily_prize_notification_title"),
                Text = LocatorContext.LocaleHelper.GetText("daily_prize_notification_message"),
                LargeIcon = "icon_bonus",
                SmallIcon = "icon_small",
                FireTime = DailyPrizeUtils.NextPrizeLocalTime(),
            };
        
            var id = AndroidNotificationCenter.SendNotification(notification, channel.Id);
            
            PlayerPrefs.SetInt("daily_notification_id", id);
        }
        
        public static void SetWantedNotification()
        {
            RemoveWantedNotification();
            
            var channel = new AndroidNotificationChannel()
            {
                Id = "mafia_channel_wanted",
                Name = "Mafia wanted chanel",
                Importance = Importance.Default,
                Description = "Generic notifications",
            };
        
            AndroidNotificationCenter.RegisterNotificationChannel(channel);

            var wantedPerson = WantedUtils.GetCurrentPerson();
            var nowTime = DateTime.UtcNow.Ticks;
            // A reminder is scheduled only if the search end lies in the future. Otherwise the old
            // one is just cleared, and the saved id keeps its previous value.
            if (wantedPerson != null && wantedPerson.OperationStartTime + wantedPerson.Duration - nowTime > 0)
            {
                var notification = new AndroidNotification()
                {
                    Title = LocatorContext.LocaleHelper.GetText("wanted_notification_title"),
                    Text = LocatorContext.LocaleHelper.GetText("wanted_notification_message"),
                    LargeIcon = "icon_hunt",
                    SmallIcon = "icon_small",
                    FireTime = new DateTime(wantedPerson.OperationStartTime + wantedPerson.Duration).ToLocalTime(),
                };
            
                var id = AndroidNotificationCenter.SendNotification(notification, channel.Id);
            
                PlayerPrefs.SetInt("wanted_notification_id", id);
            }
        }
        
        public static void RemoveWantedNotification()
        {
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
