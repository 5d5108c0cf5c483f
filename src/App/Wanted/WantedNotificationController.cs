/*
 * Tells the player when the current manhunt's search time has run out. It checks on enable and
 * whenever a search starts, and it either shows the dialog at once or schedules it for when the
 * search ends.
 */
using System;
using Mafia.App.Dialogs;
using Mafia.Library;
using UnityEngine;

namespace Mafia.App.Wanted
{
    public class WantedNotificationController : MonoBehaviour
    {
        [SerializeField]
        private LocationButton _locationButton;

        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.WANTED_SEARCH_STARTED, UpdateWantedState);
            UpdateWantedState();
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.WANTED_SEARCH_STARTED, UpdateWantedState);
            CancelInvoke();
        }

        private void UpdateWantedState()
        {
            // Clears any pending timer so that a restarted search never leaves two scheduled
            // dialogs.
            CancelInvoke();
            var wantedPerson = WantedUtils.GetCurrentPerson();
            var nowTime = DateTime.UtcNow.Ticks;

            if (wantedPerson != null && wantedPerson.OperationStartTime + wantedPerson.Duration <= nowTime && !WantedUtils.IsNotificationShown())
            {
                ShowNotification();
            }
            else if (wantedPerson != null && !WantedUtils.IsNotificationShown())
            {
                // Seconds left are whole seconds from integer tick division, plus 1. For example,
                // 90.5 s remaining gives 90 + 1 = 91 s, so the dialog fires just after the end.
                var operationDeltaTime = (wantedPerson.OperationStartTime + wantedPerson.Duration - nowTime) / TimeSpan.TicksPerSecond + 1;
                Invoke("ShowNotification", operationDeltaTime);
            }
        }

        private void ShowNotification()
        {
            FindObjectOfType<MafiaDialogsContainer>().ShowTwoButtonsDialog("WantedNotificationController_notification_dialog_title",
                "WantedNotificationController_notification_dialog_message",
                () =>
                {
                    _locationButton.StartLoadLevel();
                },
                null
            );
            // Recording the flag stops later checks from showing the dialog again for this person.
            WantedUtils.SetNotificationShown(true);
            CancelInvoke();
        }
    }
}
