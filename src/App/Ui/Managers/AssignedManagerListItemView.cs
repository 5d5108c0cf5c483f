/*
 * Shows the manager assigned to a workplace, or hides its content when there is none, and reports
 * unassign clicks to the handler given to Setup. Setup stores the manager and handler and fills
 * the icon, name and bonus from the view setup; the listener added once in Awake reads those
 * fields at click time.
 */
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Managers {
	public class AssignedManagerListItemView : MonoBehaviour {

		[SerializeField] private GameObject _viewParent;
		[SerializeField] private Image _iconImage;
		[SerializeField] private LocalizedText _nameText;
		[SerializeField] private Image _bonusIconImage;
		[SerializeField] private LocalizedText _bonusText;
		[SerializeField] private Button _unassignButton;

		private Manager _manager;
		private UnassignClickHandler _onUnassignClicked;
		
		private void Awake() {
			_unassignButton.onClick.AddListener(() => { _onUnassignClicked(_manager); });
		}

		public void Setup(ManagersViewSetup viewSetup, Manager manager, UnassignClickHandler onUnassignClicked) {
			_manager = manager;
			_onUnassignClicked = onUnassignClicked;
			if (manager != null) {
				_viewParent.SetActive(true);
				ManagerViewProperties viewProperties = viewSetup.GetViewProperties(manager.ViewType);
				_iconImage.sprite = viewProperties.FaceIcon;
				_nameText.SetText(manager.NameKey);
				ManagerBonusViewProperties bonusProperties = viewSetup.GetBonusViewProperties(manager.BonusType);
				_bonusIconImage.sprite = bonusProperties.BonusIcon;
				// BonusValue is a fraction: 0.25 is passed to the description format as 25
				// followed by a percent sign.
				_bonusText.SetText(bonusProperties.DescriptionKey, (manager.BonusValue * 100).ToString() + "%");
			} else {
				_viewParent.SetActive(false);
			}
		}
		
		public delegate void UnassignClickHandler(Manager manager);
	}
}
