/*
 * Displays one manhunt target card: face, name, cost, diamond reward and bonus. Clicks on its
 * button are forwarded, together with this card and its person, to the callback passed to Setup.
 * The list that owns the cards uses SetSelected to mark the chosen one.
 */
using System.Collections;
using Mafia.App.Common;
using Mafia.App.View;
using LocatorContext = Mafia.Library.Common.Context;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Wanted
{
    public class WantedPersonItemView : MonoBehaviour
    {
        [SerializeField]
        private Image _faceImage;
        [SerializeField]
        private LocalizedText _nameText;
        [SerializeField]
        private LocalizedText _priceText;
        [SerializeField]
        private LocalizedText _diamondsRewardText;
        [SerializeField]
        private LocalizedText _bonusesCountRewardText;
        [SerializeField]
        private BonusUiViewSmall _bonusView;
        [SerializeField]
        private Button _selectButton;
        [SerializeField]
        private GameObject _selectedSign;

        private WantedPerson _person;
        private System.Action<WantedPersonItemView, WantedPerson> _onSelectClicked;

        private void Start()
        {
            // Setup must run before the first click, because the handler calls the callback stored
            // there.
            _selectButton.onClick.AddListener(() =>
            {
                LocatorContext.SoundPlayer.PlaySound("manager", AudioMixerController.MasterMixerGroup.SFXCONST,0.4f);
                _onSelectClicked(this, _person);
            });
        }

        public void Setup(WantedPerson person, WantedPersonsViewSetup viewSetup, System.Action<WantedPersonItemView, WantedPerson> onSelectClicked)
        {
            _person = person;
            _onSelectClicked = onSelectClicked;
            _faceImage.sprite = viewSetup.GetFaceSprite(person.ViewType);
            _nameText.SetText(person.Name);
            // The cost is shown as a debit: "-$" followed by the LargeNumber formatting of Price.
            _priceText.SetExactText("-$" + Library.LargeNumber.ToString(person.Price));
            _diamondsRewardText.gameObject.SetActive(true);
            _diamondsRewardText.SetExactText(person.DiamondsReward.ToString());
            // A count only appears for more than one bonus, so 1 or 0 shows an empty label.
            _bonusesCountRewardText.SetExactText(_person.BonusesCount > 1 ? _person.BonusesCount.ToString() : "");
            _bonusView.Setup(_person.BonusNumber);
            StartCoroutine(RefreshView());
        }

        private IEnumerator RefreshView()
        {
            // Waits until the end of the frame, then toggles the object off and on. This re-runs
            // its disable and enable handling after the new content is set.
            yield return new WaitForEndOfFrame();
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        public void SetSelected(bool selected)
        {
            _selectedSign.SetActive(selected);
        }

        public WantedPerson Person
        {
            get
            {
                return _person;
            }
        }
    }
}
