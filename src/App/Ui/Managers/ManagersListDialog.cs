/*
 * Lists a workplace's managers: the assigned one in a dedicated item view, and the free ones for
 * the workplace's location type in an adapter-driven list view that reads them through
 * GetItemsCount and SetupView. Setup stores the location, workplace and view setup, attaches this
 * dialog as adapter and loads data. UpdateData re-reads both manager sets and the next hire price
 * from the data helper and game balance. Every button, on this dialog or its items, only forwards
 * to the ICallback with this dialog and the workplace, so SetCallback must run before any click,
 * and the callback makes the actual change.
 */
using System.Collections.Generic;
using Mafia.App.Common;
using Mafia.Library;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Managers {
	public class ManagersListDialog : Dialog, OptimizedTypedListView.IListAdapter {

		[SerializeField] private AssignedManagerListItemView _assignedManagerView;
		[SerializeField] private OptimizedTypedListView _listView;

		[SerializeField] private TextMeshProUGUI _hireManagerPrice;
		[SerializeField] private Button _hireManagerButton;
		private ManagersViewSetup _managersViewSetup;

		private LocationData _locationData;
		private Location _location;
		private Workplace _workplace;

		private Manager _assignedManager;

		private List<Manager> _unassignedManagers;

		private ICallback _callback;

		private void Awake() {
			_hireManagerButton.onClick.AddListener(() => {
				_callback.OnHireNewManagerClicked(this, _workplace);
			});
		}

		public ManagersListDialog Setup(LocationData locationData, Location location, 
			Workplace workplace, ManagersViewSetup managersViewSetup) {
			_location = location;
			_locationData = locationData;
			_workplace = workplace;
			_managersViewSetup = managersViewSetup;
			// The adapter is attached only the first time, so reusing the dialog for another
			// workplace keeps the same binding.
			if (_listView.Adapter == null) {
				_listView.SetAdapter(this);
			}
			UpdateData();
			// Rebuilds the canvas layout immediately instead of waiting for the end of the frame.
			Canvas.ForceUpdateCanvases();
			return this;
		}
		
		public ManagersListDialog SetCallback(ICallback callback) {
			_callback = callback;
			return this;
		}

		public void UpdateData() {
			_assignedManager = MafiaContext.DataHelper.GetManager(_workplace);
			_unassignedManagers = MafiaContext.DataHelper.GetFreeManagers(_workplace.LocationType);
			_assignedManagerView.Setup(_managersViewSetup, _assignedManager, OnUnassignClicked);
			// Tells the list to re-query the count and item views now that the free manager list
			// has been replaced.
			_listView.OnItemsChanged();
			UpdateHirePrice();
		}

		public int GetItemsCount() {
			// Returns zero while no list is loaded.
			return _unassignedManagers == null ? 0 : _unassignedManagers.Count;
		}

		public int GetViewTypeNumber(int position) {
			return 0;
		}

		public void SetupView(int position, int type, GameObject itemObject) {
			itemObject.GetComponent<UnassignedManagerListItemView>().Setup(_managersViewSetup, 
				_unassignedManagers[position], OnAssignClicked, OnSellClicked);
		}

		private void UpdateHirePrice() {
			_hireManagerPrice.text = LargeNumber.ToString(GameBalance.GetNextManagerPrice(_locationData, _location));
		}
		
		private void OnUnassignClicked(Manager manager) {
			_callback.OnUnassignManagerClicked(this, _workplace, manager);
		}

		private void OnAssignClicked(Manager manager) {
			_callback.OnAssignManagerClicked(this, _workplace, manager);
		}

		private void OnSellClicked(Manager manager) {
			_callback.OnSellManagerClicked(this, _workplace, manager);
		}

		public interface ICallback {
			void OnHireNewManagerClicked(ManagersListDialog dialog, Workplace workplace);
			void OnUnassignManagerClicked(ManagersListDialog dialog, Workplace workplace, Manager manager); 
			void OnAssignManagerClicked(ManagersListDialog dialog, Workplace workplace, Manager manager);
			void OnSellManagerClicked(ManagersListDialog dialog, Workplace workplace, Manager manager);
		}
	}
}
