/*
 * Fills a workplace stats panel with the level, worker count, name and capacity, plus the assigned
 * manager's face, name and bonus when there is one. Init must supply the view setups before Setup
 * is called with a manager, since the manager part looks up icons there. The capacity text is
 * first set to the raw value and is overwritten with the manager-adjusted value only when a
 * manager is present.
 */
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Stats {
	public class WorkplaceStatsView : MonoBehaviour {

		[SerializeField] protected LocalizedText _workplaceLevel;
		
		[SerializeField] protected GameObject _workerInfoParent;
		[SerializeField] protected Image _workerFaceImage;
		[SerializeField] protected LocalizedText _workersCount;
		[SerializeField] protected LocalizedText _workerNameText;
		[SerializeField] protected LocalizedText _workerCapacityText;
		
		[SerializeField] protected GameObject _managerInfoParent;
		[SerializeField] protected Image _managerFaceImage;
		[SerializeField] protected LocalizedText _managerNameText;
		[SerializeField] protected Image _managerBonusIconImage;
		[SerializeField] protected LocalizedText _managerBonusText;

		protected WorkplacesViewSetup _workplacesViewSetup;
		protected ManagersViewSetup _managersViewSetup;

		public void Init(WorkplacesViewSetup workplacesViewSetup, ManagersViewSetup managersViewSetup) {
			_managersViewSetup = managersViewSetup;
			_workplacesViewSetup = workplacesViewSetup;
		}
		
		public virtual void Setup(WorkplaceSetup setup, Workplace workplace, Manager manager) {
			_workplaceLevel.SetText("StatsDialog_level_format", workplace.Level);
				
			_workerInfoParent.SetActive(true);
			_workersCount.SetExactText("x" + workplace.WorkersCount);
			_workerNameText.SetText(workplace.NameKey);
			_workerCapacityText.SetExactText(LargeNumber.ToString(workplace.Capacity));

			float capacityMultiplier = 1f;

			float additionalMoneyMultiplier = 1f;

			if (manager != null) {
				switch (manager.BonusType) {
					case ManagerBonusType.Capacity: {
						// Capacity bonuses count only for Collecting and Delivering workplaces,
						// while AdditionalMoney counts for any workplace.
						if (workplace is Collecting || workplace is Delivering) {
							capacityMultiplier = 1f + manager.BonusValue;
						}

						break;
					}
					case ManagerBonusType.AdditionalMoney:
						additionalMoneyMultiplier = 1f + manager.BonusValue;
						break;
				}
			}

			if (manager != null) {
				// For example, a capacity of 1000 with a 0.25 Capacity bonus on a Collecting
				// workplace shows 1250; on another workplace type it stays 1000.
				_workerCapacityText.SetExactText(LargeNumber.ToString(workplace.Capacity * capacityMultiplier * additionalMoneyMultiplier));
				
				_managerInfoParent.SetActive(true);
				ManagerViewProperties viewProperties = _managersViewSetup.GetViewProperties(manager.ViewType);
				_managerFaceImage.sprite = viewProperties.FaceIcon;
				_managerNameText.SetText(manager.NameKey);
				
				ManagerBonusViewProperties managerBonusViewProperties = _managersViewSetup.GetBonusViewProperties(manager.BonusType);
				_managerBonusIconImage.sprite = managerBonusViewProperties.BonusIcon;
				// A bonus value of 0.25 is shown as 25%.
				_managerBonusText.SetText(managerBonusViewProperties.DescriptionKey, (manager.BonusValue * 100).ToString() + "%");
			} else {
				_managerInfoParent.SetActive(false);
			}

			// Turning the object off and on re-runs OnDisable and OnEnable on it and its active
			// children, and leaves it active.
			gameObject.SetActive(false);
			gameObject.SetActive(true);
		}
	}
}
