using UnityEngine;
using Mafia.Library;
using Mafia.App.Dialogs;

namespace Mafia.App.Wanted
{
    /// <summary>
    /// Offers a dialog leading to the hunt location once the current hunt ends, and shows it at
    /// most once per hunt.
    /// </summary>
    public class WantedNotificationController : MonoBehaviour
    {
        [SerializeField]
        private LocationButton _locationButton;
        private void OnEnable()
        {
            Messenger.AddListener("MessageKeys_wanted_search_started", UpdateWantedState);
            UpdateWantedState();
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessageKeys_wanted_search_started", UpdateWantedState);
            CancelInvoke();
        }

        private void UpdateWantedState()
        {
            // Clears any pending timed call so the dialog is never scheduled twice.
            CancelInvoke();
            var person = WantedUtils.GetCurrentPerson();
            var currentTime = System.DateTime.UtcNow.Ticks;

            // Hunt already over and no dialog shown yet: show it now.
            if (person != null && person.OperationStartTime + person.Duration <= currentTime && !WantedUtils.IsNotificationShown())
            {
                ShowNotification();
            }
            else if (person != null && !WantedUtils.IsNotificationShown())
            {
                // Remaining ticks to whole seconds, plus 1 so the call lands after the end;
                // 25,000,000 ticks left gives a delay of 2 + 1 = 3 seconds.
                var delay = (person.OperationStartTime + person.Duration - currentTime) / 10000000 + 1;
                Invoke("ShowNotification", delay);
            }
        }

        private void ShowNotification()
        {
            FindObjectOfType<MafiaDialogsContainer>().ShowTwoButtonsDialog("WantedNotificationController_notification_dialog_title", "WantedNotificationController_notification_dialog_message", delegate ()
            {
                _locationButton.StartLoadLevel();
            }, null);
            // Marked as shown so later enables or messages do not open it again.
            WantedUtils.SetNotificationShown(true);
            CancelInvoke();
        }
    }
}
