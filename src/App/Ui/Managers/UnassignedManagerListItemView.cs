/*
 * Shows a manager that has no workplace as a list row with assign and sell buttons. Setup stores
 * the manager and callbacks and fills the face, name and bonus from the ManagersViewSetup. Each
 * button plays the "manager" sound before forwarding the stored manager to its callback. The bonus
 * value is shown as a percentage string.
 */
using UnityEngine;
using UnityEngine.UI;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library.View;
using Mafia.Library.Common;

namespace Mafia.App.Ui.Managers
{
    public class UnassignedManagerListItemView : MonoBehaviour
    {
        public delegate void AssignClickHandler(Manager manager);
        public delegate void SellClickHandler(Manager manager);

        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private LocalizedText _nameText;
        [SerializeField]
        private Image _bonusIconImage;
        [SerializeField]
        private LocalizedText _bonusText;
        [SerializeField]
        private Button _assignButton;
        [SerializeField]
        private Button _sellButton;

        private Manager _manager;
        private AssignClickHandler _onAssignClicked;
        private SellClickHandler _onSellClicked;

        void Awake()
        {
            // The sound plays before the callback, so it is heard even if the callback closes or
            // destroys this row.
            _assignButton.onClick.AddListener(() =>
            {
                Context.SoundPlayer.PlaySound("manager", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                _onAssignClicked(_manager);
            });

            // Uses the same sound and volume as the assign button.
            _sellButton.onClick.AddListener(() =>
            {
                Context.SoundPlayer.PlaySound("manager", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                _onSellClicked(_manager);
            });
        }

        /// <summary>
        /// Must run before any button is clicked, because the listeners call the stored delegates
        /// without a null check.
        /// </summary>
        public void Setup(
            ManagersViewSetup viewSetup,
            Manager manager,
            AssignClickHandler onAssignClicked,
            SellClickHandler onSellClicked)
        {
            _manager = manager;
            _onAssignClicked = onAssignClicked;
            _onSellClicked = onSellClicked;

            var viewProperties = viewSetup.GetViewProperties(manager.ViewType);
            _iconImage.sprite = viewProperties.FaceIcon;

            _nameText.SetText(manager.NameKey);

            var bonusViewProperties = viewSetup.GetBonusViewProperties(manager.BonusType);

            _bonusIconImage.sprite = bonusViewProperties.BonusIcon;
            // A fractional value becomes a percentage string. 0.25 becomes "25%", and 1.5 becomes
            // "150%".
            _bonusText.SetText(bonusViewProperties.DescriptionKey, (manager.BonusValue * 100) + "%");
        }
    }
}
