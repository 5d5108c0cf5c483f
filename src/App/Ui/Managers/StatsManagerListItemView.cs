/*
 * Shows a manager as a list row with its face, name and bonus, plus assign and sell buttons. Setup
 * stores the manager and two callbacks, then looks up the face and bonus visuals in the
 * ManagersViewSetup by the manager's view type and bonus type. The button listeners added in Awake
 * forward the stored manager to whichever callbacks Setup last supplied.
 */
using UnityEngine;
using UnityEngine.UI;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library.View;

namespace Mafia.App.Ui.Managers
{
    public class StatsManagerListItemView : MonoBehaviour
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
            // Both listeners read the fields when clicked, so a reused row reports the manager
            // from its latest Setup.
            _assignButton.onClick.AddListener(() => _onAssignClicked(_manager));
            _sellButton.onClick.AddListener(() => _onSellClicked(_manager));
        }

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

            // Bonus visuals are looked up by bonus type, separately from the face, which is looked
            // up by view type.
            var bonusViewProperties = viewSetup.GetBonusViewProperties(manager.BonusType);

            _bonusIconImage.sprite = bonusViewProperties.BonusIcon;
            // The raw bonus value is passed as a format argument to the description key. This
            // differs from UnassignedManagerListItemView, which turns the value into a percentage
            // first.
            _bonusText.SetText(bonusViewProperties.DescriptionKey, manager.BonusValue);
        }
    }
}
