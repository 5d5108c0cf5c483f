using System;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.Common.Context;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Wanted
{
    /// <summary>
    /// One row in the target list; selection and buying are done by the owning dialog.
    /// </summary>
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
        private Action<WantedPersonItemView, WantedPerson> _onStartSearchClicked;

        public WantedPerson Person
        {
            get { return _person; }
        }

        private void Start()
        {
            _selectButton.onClick.AddListener(() =>
            {
                SoundPlayer.PlaySound("manager", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                // Setup must run before a click, because the callback is only set there.
                _onStartSearchClicked(this, _person);
            });
        }

        public void Setup(WantedPerson person, WantedPersonsViewSetup viewSetup, Action<WantedPersonItemView, WantedPerson> onStartSearchClicked)
        {
            _person = person;
            _onStartSearchClicked = onStartSearchClicked;
            _faceImage.sprite = viewSetup.GetFaceSprite(person.ViewType);
            _nameText.SetText(person.Name);
            // Price is a double and is shown with the LargeNumber format.
            _priceText.SetExactText("$" + LargeNumber.ToString(person.Price));
            _diamondsRewardText.gameObject.SetActive(true);
            _diamondsRewardText.SetExactText(person.DiamondsReward.ToString());
            // A count of 1 leaves the label empty, so only counts above 1 are shown.
            _bonusesCountRewardText.SetExactText(_person.BonusesCount > 1 ? _person.BonusesCount.ToString() : "");
            _bonusView.Setup(_person.BonusNumber);
        }

        public void SetSelected(bool selected)
        {
            _selectedSign.SetActive(selected);
        }
    }
}
