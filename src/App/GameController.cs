/*
 * Sets up the running app and hosts its app-wide prompts. When enabled, it picks the frame rate
 * from a stored performance setting, keeps the screen awake, and subscribes to low-memory and
 * scene-loaded events. Start keeps a single instance alive across scene loads and checks for a
 * daily prize. The rate-game prompt first appears 10 seconds after the first request, then once
 * per UTC day of the month until the player accepts it. Going to the background schedules the
 * manhunt and daily-prize reminders through NotificationController.
 */
using Mafia.App.Gameplay.View.Workplaces;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mafia.App
{
    public class GameController : MonoBehaviour
    {
        private const string SHOWN_FIRST_TIME_RATE_APP = "shown_first_time_rate_app";
        private const string TIME_RATE_APP = "time_rate_app";
    
        public static GameController instance = null;
        private void OnEnable()
        {
            // A stored value of 1 selects 30 fps, and any other stored value selects 60. On first
            // run 0 is stored and 60 fps is used.
            if (PlayerPrefs.HasKey("performance_value"))
            {
                if (PlayerPrefs.GetInt("performance_value") == 1)
                {
                    Application.targetFrameRate = 30;
                }
                else
                {
                    Application.targetFrameRate = 60;
                }
            }
            else
            {
                PlayerPrefs.SetInt("performance_value", 0);
                Application.targetFrameRate = 60;
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // targetFrameRate only takes effect while vSync is off, so vSyncCount is zeroed after
            // the rate is chosen.
            QualitySettings.vSyncCount = 0;
            Application.lowMemory += OnLowMemory;
            SceneManager.sceneLoaded += LevelWasLoaded;
        }

        private void OnDisable()
        {
            Application.lowMemory -= OnLowMemory;
            SceneManager.sceneLoaded -= LevelWasLoaded;
        }

        private void Awake()
        {
            // Preallocates DOTween pools for 500 tweeners and 125 sequences, which avoids growing
            // them at runtime.
            DOTween.SetTweensCapacity(500, 125);
        }

        private void Start()
        {
            if (instance == null)
            {
                instance = this;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
            DontDestroyOnLoad(gameObject);

            // Prize times are refreshed first so that HasPrize inside CheckPrizes sees the current
            // state.
            Ui.Prizes.DailyPrizeUtils.UpdatePrizeTimes();
            CheckPrizes();
        }
    
        private const string SPEED_PROMO_SHOWN_KEY = "speed_promo_shown_key";
    
        private void CheckPromo()
        {
            var map = GameObject.FindObjectOfType<Ui.LocationInterface>();
            if (Library.Common.Context.DataHelper.GetLong(SPEED_PROMO_SHOWN_KEY) == 0)
            {

                if (Comics.ComicsUtils.IsComicsShown(Comics.ComicsType.SCIENTIST_SPEED_UP_ACCESS))
                {
                    if (map != null)
                    {
                        map.ShowSpeedUpPromo(true);
                    }
                }
                else
                {
                    if (map != null)
                    {
                        map.ShowSpeedUpPromo(false);
                    }
                }
            }
            else
            {
                if (map != null)
                {
                    map.ShowSpeedUpPromo(false);
                }
            }
        }

        public void CheckPrizes()
        {
            // The dialog opens only when a LocationController exists, its floor check passes and a
            // prize is pending. If any of these is missing, nothing happens.
            if (FindObjectOfType<LocationController>() != null)
            {
                if (FindObjectOfType<LocationController>().CheckFloorsToShowPrize())
                {
                    if (Ui.Prizes.DailyPrizeUtils.HasPrize())
                    {
                        FindObjectOfType<Dialogs.MafiaDialogsContainer>().ShowDailyPrizesDialog();
                    }
                }
            }
        }

        private void ShowRateGameDialog()
        {
            FindObjectOfType<Dialogs.MafiaDialogsContainer>().ShowRateGameDialog(
                "rate_app_title",
                "rate_app",
                () =>
                {
                    Application.OpenURL("https://play.google.com/store/apps/details?id=net.branovia.mafia");
                    // Only the accept callback sets rate_app_shown. Declining passes null, which
                    // leaves the flag at 0, so the prompt returns on a later day.
                    Library.Common.Context.DataHelper.SetLong(MafiaConstants.RATE_APP_PREF, 1);
                    Common.AnalyticsUtils.SendRateOpened();
                }, null);
        }

        /// <summary>
        /// Runs by name through Invoke after the first request. It marks the first showing, then
        /// records today's day for the daily repeat check.
        /// </summary>
        private void DelayedShow()
        {
            Library.Common.Context.DataHelper.SetLong(SHOWN_FIRST_TIME_RATE_APP, 1);
            ShowRateGameDialog();
            Library.Common.Context.DataHelper.SetLong(TIME_RATE_APP, DateTime.UtcNow.Day);
        }

        public void CheckWhetherNeedToShowRateAppDialog()
        {
            if (Library.Common.Context.DataHelper.GetLong(SHOWN_FIRST_TIME_RATE_APP) == 0)
            {
                // Cancelling first means repeated calls within the 10 seconds still schedule only
                // one showing.
                CancelInvoke("DelayedShow");
                Invoke("DelayedShow", 10.0f);
            }
            else if (Library.Common.Context.DataHelper.GetLong(MafiaConstants.RATE_APP_PREF) == 0)
            {
                // TIME_RATE_APP holds only the day of the month (1–31). If 14 is stored, the
                // prompt shows on a day numbered 15, but not on the 14th of the next month.
                if (Library.Common.Context.DataHelper.GetLong(TIME_RATE_APP) == 0)
                {
                    ShowRateGameDialog();
                    Library.Common.Context.DataHelper.SetLong(TIME_RATE_APP, DateTime.UtcNow.Day);
                }
                else if(Library.Common.Context.DataHelper.GetLong(TIME_RATE_APP) != DateTime.UtcNow.Day)
                {
                    ShowRateGameDialog();
                    Library.Common.Context.DataHelper.SetLong(TIME_RATE_APP, DateTime.UtcNow.Day);
                }
            }
        }

        private void OnLowMemory()
        {
            // Frees assets that are no longer referenced whenever the OS reports low memory.
            Resources.UnloadUnusedAssets();
        }
    
        private void LevelWasLoaded(Scene scene, LoadSceneMode loadSceneMode)
        {
            var level = scene.buildIndex;
        
            // Scene build index 2, the map, counts as opening the map and gets the looping map
            // ambiance.
            if (level == 2)
            {
                Common.AchievementsUtils.OnMapOpen();
                // Existing loops are stopped first so that ambiance tracks do not stack across
                // reloads. The returned source is then set to loop at volume 0.3 and restarted.
                Library.Common.Context.SoundPlayer.StopLoops();
                var audio = Library.Common.Context.SoundPlayer.PlaySound("map_ambiance", AudioMixerController.MasterMixerGroup.SFX, 0.3f);
                audio.loop = true;
                audio.Play();
            }
        }

        void OnApplicationPause(bool pauseStatus)
        {
            // When the app resumes while this component is enabled, nothing happens. Reminders are
            // scheduled on pause, or on any pause event while the component is disabled.
            if (enabled && !pauseStatus)
            {
                return;
            }
            // Notifications are treated as on when the setting has never been stored.
            if (PlayerPrefs.GetInt("notification_value") == 1 || !PlayerPrefs.HasKey("notification_value"))
            {
                NotificationController.SetWantedNotification();
                var loc = FindObjectOfType<LocationController>();

                // The daily reminder is only scheduled when the location's floor check allows
                // prizes.
                if (loc != null && loc.CheckFloorsToShowPrize())
                {
                    NotificationController.SetDailyNotification();
                }
            }
        }
    }
}
