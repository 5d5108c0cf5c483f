/*
 * Shows an active bonus's image, multiplier and countdown, and shows an apply button while
 * waiting. SetBonus and SetWaiting each store their value and then redraw everything through
 * UpdateView, so they can be called in either order.
 */
using System;
using Mafia.Library.View;
using Mafia.App.Gameplay.Model.Bonuses;
using TMPro;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public class BonusView : MonoBehaviour
    {
        [SerializeField] private Tint2DButton _applyButton;
        [SerializeField] private SpriteRenderer _bonusRenderer;
        [SerializeField] private TextMeshPro _ratioText;
        [SerializeField] private BonusesSetup _viewSetup;
        [SerializeField] private CountdownTimer _timer;

        private Action _onClick;
        private Bonus _bonus;
        private bool _waiting;
        private Vector3 _startScaleRenderer;

        private void Awake()
        {
            // The lambda reads _onClick at click time, so SetClickHandler can be called after
            // Awake, but it must be called before the first click.
            _applyButton.OnClick += () => { _onClick(); };
            _startScaleRenderer = _bonusRenderer.transform.localScale;
        }

        public void SetClickHandler(Action onClick)
        {
            _onClick = onClick;
        }

        /// <summary>
        /// Set null if bonus should be hidden
        /// </summary>
        public void SetBonus(Bonus bonus)
        {
            _bonus = bonus;
            UpdateView();
        }

        public void SetWaiting(bool waiting)
        {
            _waiting = waiting;
            UpdateView();
        }

        private void UpdateView()
        {
            if (_bonus != null)
            {
                _bonusRenderer.sprite = _viewSetup.GetBonusData(_bonus).BonusImage;
                _bonusRenderer.gameObject.SetActive(true);

                // Shows the combined multiplier rounded to a whole number: speed 2 and capacity
                // 1.5 show x3.
                _ratioText.SetText(("x" + $"{(_bonus.CapacityRatio * _bonus.SpeedRatio):0}"));
                _ratioText.gameObject.SetActive(true);
                _timer.StartCountdown(_bonus.StartTime, _bonus.Duration);
                _timer.gameObject.SetActive(true);
            }
            else
            {
                _bonusRenderer.gameObject.SetActive(false);
                _ratioText.gameObject.SetActive(false);
                _timer.gameObject.SetActive(false);
            }

            // The apply button depends only on the waiting flag, whether or not a bonus is shown.
            _applyButton.gameObject.SetActive(_waiting);
        }
    }
}
