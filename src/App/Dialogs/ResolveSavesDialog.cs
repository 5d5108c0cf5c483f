/*
 * Lets the player choose between cloud and local progress by showing money, diamonds and a time
 * for each side. The server button loads the cloud save; on success it hides the dialog and
 * reloads the first scene. The local button saves the current state instead. Both paths look up
 * the scene's DialogsContainer and SavingHelper when clicked, show a progress indicator while the
 * work runs, and report failure with a toast.
 */
using System;
using Mafia.App.Gameplay.Model;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Mafia.App.Dialogs
{
    public class ResolveSavesDialog : Dialog
    {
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
    
    /// <summary>
    /// Listeners are added once when the object wakes, before Setup runs, and stay for the dialog's
    /// whole life.
    /// </summary>
    private void Awake()
    {
        _serverButton.onClick.AddListener(LoadGame);
        _localButton.onClick.AddListener(SaveGame);
    }

    public void Setup(double serverMoney, long serverDiamonds, long serverTime)
    {
        _serverMoneyText.text = LargeNumber.ToString(serverMoney);
        _serverDiamondsText.text = LargeNumber.ToString(serverDiamonds);
        // new DateTime(long) reads serverTime as ticks (100-nanosecond units since year 1), so the
        // caller must pass ticks.
        _serverTimeText.SetText("ResolveSavesDialog_time_format", new DateTime(serverTime));
        
        // Local values are read from PlayerState once, at setup, and are not updated afterwards.
        // The local time shown is the current UTC moment.
        _localMoneyText.text = LargeNumber.ToString(PlayerState.GetMoneyCount());
        _localDiamondsText.text = LargeNumber.ToString(PlayerState.GetDiamondsCount());
        _localTimeText.SetText("ResolveSavesDialog_time_format", DateTime.UtcNow);
    }

    private void SaveGame()
    {
        // Kept in a local so the callback hides progress and shows the toast on the same container
        // that showed the progress.
        DialogsContainer sceneDialogs = FindObjectOfType<DialogsContainer>();
        sceneDialogs.ShowProgress();
        FindObjectOfType<SavingHelper>().SaveGame((success) =>
        {
            sceneDialogs.HideProgress();
            // Both outcomes end in a toast chosen by success. The dialog stays open either way.
            sceneDialogs.ShowToast(success ? "save_game_success_message" : "save_game_error_message");
        });
    }

    private void LoadGame()
    {
        FindObjectOfType<DialogsContainer>().ShowProgress();
        FindObjectOfType<SavingHelper>().LoadGame((success) =>
        {
            // Looked up again inside the callback instead of cached, so it acts on whichever
            // container exists when loading finishes.
            FindObjectOfType<DialogsContainer>().HideProgress();

            if(success)
            {
                Hide();
                // Hide runs first, then scene index 0 is loaded, so the game restarts with the
                // loaded save. A failed load leaves the dialog open and only shows a toast.
                SceneManager.LoadScene(0);
            }
            else
            {
                FindObjectOfType<DialogsContainer>().ShowToast("load_game_error_message");
            }
        });
    }
    }
}
