/*
 * Shows one group of identical bonuses as a list row with a count badge and a use button. A parent
 * list calls Setup with the bonus, how many copies it stands for and a click callback. The button
 * listener added in Awake reads whatever Setup last stored, so a reused row always reports its
 * current bonus.
 */
using System;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.View;
using Mafia.Library.Common;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Bonuses
{
    public class BonusListItemView : MonoBehaviour
    {
        [SerializeField]
        private BonusUiView _bonusView;
        [SerializeField]
        private LocalizedText _countText;
        [SerializeField]
        private Button _useButton;

        private Bonus _bonus;
        private Action<Bonus> _onUseClicked;

        /// <summary>
        /// The listener is added once here and reads the fields at click time, so Setup must have
        /// run before the first click or the callback is null.
        /// </summary>
        void Awake()
        {
            _useButton.onClick.AddListener(() =>
            {
                // Plays the "bonus" sound at 0.4 volume on the SFX group before passing the bonus
                // on.
                Context.SoundPlayer.PlaySound("bonus", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                _onUseClicked(_bonus);
            });
        }

        public void Setup(Bonus bonus, long count, Action<Bonus> onUseClicked)
        {
            _bonus = bonus;
            _onUseClicked = onUseClicked;

            _bonusView.Setup(bonus);

            // A single bonus hides the badge. Three copies show "3x".
            if (count > 1)
            {
                _countText.SetExactText(count + "x");
                _countText.gameObject.SetActive(true);
            }
            else
            {
                _countText.gameObject.SetActive(false);
            }
        }
    }
}
