using Mafia.App.Gameplay.Model;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Mafia.App.Dialogs {
    /// <summary>
    /// Lets the player compare the cloud save with the local state and choose which one to keep.
    /// </summary>
    public class ResolveSavesDialog : Dialog {
        [SerializeField]
        private TextMeshProUGUI _serverMoneyText;

        [SerializeField]
        private TextMeshProUGUI _serverDiamondsText;

        [SerializeField]
        private LocalizedText _serverTimeText;

        [SerializeField]
        private Button _serverButton;

        [SerializeField]
        private TextMeshProUGUI _localMoneyText;

        [SerializeField]
        private TextMeshProUGUI _localDiamondsText;

        [SerializeField]
        private LocalizedText _localTimeText;

        [SerializeField]
        private Button _localButton;

        private void Awake() {
            // The server button loads the cloud save into the game. The local button uploads the
            // current local state, replacing the cloud copy.
            _serverButton.onClick.AddListener(LoadGame);
            _localButton.onClick.AddListener(SaveGame);
        }

        public void Setup(double serverMoney, long serverDiamonds,
            long serverTime) {
            _serverMoneyText.text = LargeNumber.ToString(serverMoney);
            _serverDiamondsText.text = LargeNumber.ToString(serverDiamonds);
            // serverTime is taken as DateTime ticks, not seconds or milliseconds.
            _serverTimeText.SetText("ResolveSavesDialog_time_format",
                new System.DateTime(serverTime));
            _localMoneyText.text =
                LargeNumber.ToString(PlayerState.GetMoneyCount());
            _localDiamondsText.text =
                LargeNumber.ToString(PlayerState.GetDiamondsCount());
            // The local column shows the current UTC time rather than a stored save time.
            _localTimeText.SetText("ResolveSavesDialog_time_format",
                System.DateTime.UtcNow);
        }

        /// <summary>
        /// After saving, the dialog stays open and only a toast reports the result.
        /// </summary>
        private void SaveGame() {
            DialogsContainer sceneDialogs =
                FindObjectOfType<DialogsContainer>();
            sceneDialogs.ShowProgress();
            FindObjectOfType<SavingHelper>().SaveGame(success => {
                sceneDialogs.HideProgress();
                sceneDialogs.ShowToast(success
                    ? "save_game_success_message"
                    : "save_game_error_message");
            });
        }

        private void LoadGame() {
            FindObjectOfType<DialogsContainer>().ShowProgress();
            FindObjectOfType<SavingHelper>().LoadGame(success => {
                FindObjectOfType<DialogsContainer>().HideProgress();
                if (success) {
                    // A successful load reloads scene index 0, so the whole game is rebuilt from
                    // the loaded save. The dialog is hidden first.
                    Hide();
                    SceneManager.LoadScene(0);
                    return;
                }

                // On failure the dialog stays open so the player can choose again.
                FindObjectOfType<DialogsContainer>()
                    .ShowToast("load_game_error_message");
            });
        }
    }
}
