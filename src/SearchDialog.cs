/*
 * Shows a face and a countdown, then reveals the take-money button once the countdown ends. Setup
 * stores the click handler, starts the countdown for the given seconds and wires the button and
 * the end event. Start hides the button and, only when Setup has not run first, starts a
 * two-minute countdown.
 */
using System;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SearchDialog : MonoBehaviour
{
    [SerializeField]
    private CountdownTimer _timer;
    [SerializeField]
    private Image _faceImage;
    [SerializeField]
    private Button _takeMoneyButton;
    [SerializeField]
    private TextMeshProUGUI _diamondsValueText;
    [SerializeField]
    private TextMeshProUGUI _bonusesValueText;
    
    private TakeMoneyClickHandler _onTakeMoneyClicked;

    public delegate void TakeMoneyClickHandler();
    
    private void Start() 
    {
        _takeMoneyButton.gameObject.SetActive(false);
        // A countdown that Setup started keeps its length; otherwise two minutes.
        if (_onTakeMoneyClicked == null)
            _timer.StartCountdown(DateTime.UtcNow.Ticks, 2 * TimeSpan.TicksPerMinute);
    }

    /// <summary>
    /// Seconds become ticks, e.g. 30 gives 300,000,000 ticks.
    /// </summary>
    public void Setup(long seconds, Sprite faceSprite, TakeMoneyClickHandler onTakeMoneyClicked)
    {
        _onTakeMoneyClicked = onTakeMoneyClicked;

        _faceImage.sprite = faceSprite;

        _timer.StartCountdown(DateTime.UtcNow.Ticks, seconds * TimeSpan.TicksPerSecond);
        _takeMoneyButton.onClick.AddListener(_onTakeMoneyClicked.Invoke);
        _timer.OnCountdownEnd += () => _takeMoneyButton.gameObject.SetActive(true);
    }
}
