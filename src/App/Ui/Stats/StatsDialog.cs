/*
 * Shows a location's total income and expenses and a scrolling list of per-workplace stats, acting
 * as its own list adapter. Setup stores the location data and view setups, loads the delivering,
 * collecting and robbery workplaces for the location type, and only then hands itself to the list
 * view, since the adapter methods read those fields. The list has five fixed rows followed by one
 * row per robbery. The view type decides whether a row is a StatsTitleView heading or a
 * WorkplaceStatsView row.
 */
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Stats {
	public class StatsDialog : Dialog, OptimizedTypedListView.IListAdapter {
		[SerializeField]
		private TextMeshProUGUI _incomeValueText;

		[SerializeField]
		private TextMeshProUGUI _expensesValueText;
		
		[SerializeField]
		private OptimizedTypedListView _listView;

		private LocationData _locationData;
		
		private Location _location;

		protected WorkplacesViewSetup _workplacesViewSetup;
		protected ManagersViewSetup _managersViewSetup;

		private Delivering _delivering;
		private Collecting _collecting;
		
		private List<Robbery> _robberies;

		public void Setup(LocationData locationData, Location location, WorkplacesViewSetup workplacesViewSetup, ManagersViewSetup managersViewSetup) {
			_location = location;
			_locationData = locationData;
			_managersViewSetup = managersViewSetup;
			_workplacesViewSetup = workplacesViewSetup;
			_incomeValueText.text = LargeNumber.ToString(location.TotalIncomes);
			_expensesValueText.text = LargeNumber.ToString(location.TotalExpenses);
			_delivering = MafiaContext.DataHelper.GetDeliveringWorkplace(locationData.Type);
			_collecting = MafiaContext.DataHelper.GetCollectingWorkplace(locationData.Type);
			_robberies = MafiaContext.DataHelper.GetRobberyWorkplaces(locationData.Type);
			
			_listView.SetAdapter(this);
			// Forces a canvas layout pass right after the adapter is set, so sizes that depend on
			// layout are current in the same frame.
			Canvas.ForceUpdateCanvases();
		}

		public int GetItemsCount() {
			// The five fixed rows are the delivering title and row, the collecting title and row,
			// and the robberies title, followed by one row per robbery. For example, 3 robberies
			// give 8 items.
			return _robberies.Count + 5;
		}

		public int GetViewTypeNumber (int position) {
			// Positions 0 to 4 each have their own type, and every later position maps to type 5,
			// so all robbery rows share one type.
			switch (position) {
				case 0:
					return 0;
				case 1:
					return 1;
				case 2:
					return 2;
				case 3:
					return 3;
				case 4:
					return 4;
				default:
					return 5;
			}
		}

		public void SetupView (int position, int type, GameObject itemObject) {
			switch (type) {
				case 0:
					itemObject.GetComponent<StatsTitleView>()
						.Setup(_workplacesViewSetup.StatsDialogDeliveringTitle, _workplacesViewSetup.StatsDialogDeliveringIncome, IncomeUtils.GetActiveIncomePerSecond(_locationData.DeliveringSetup, _delivering, MafiaContext.DataHelper.GetManager(_delivering)));
					break;
				case 1:
					// Init is called with the view setups before every Setup here, and the
					// subclass Setup methods read _workplacesViewSetup.
					WorkplaceStatsView deliveringStatsView = itemObject.GetComponent<WorkplaceStatsView>();
					deliveringStatsView.Init(_workplacesViewSetup, _managersViewSetup);
					deliveringStatsView.Setup(_locationData.DeliveringSetup, _delivering, MafiaContext.DataHelper.GetManager(_delivering));
					break;
				case 2:
					itemObject.GetComponent<StatsTitleView>()
						.Setup(_workplacesViewSetup.StatsDialogCollectingTitle, _workplacesViewSetup.StatsDialogCollectingIncome, IncomeUtils.GetActiveIncomePerSecond(_locationData.CollectingSetup, _collecting, MafiaContext.DataHelper.GetManager(_collecting)) / System.Math.Max(1, _robberies.Count()));
					break;
				case 3:
					WorkplaceStatsView collectingStatsView = itemObject.GetComponent<WorkplaceStatsView>();
					collectingStatsView.Init(_workplacesViewSetup, _managersViewSetup);
					collectingStatsView.Setup(_locationData.CollectingSetup, _collecting, MafiaContext.DataHelper.GetManager(_collecting));
					break;
				case 4:
					itemObject.GetComponent<StatsTitleView>()
						.Setup(_workplacesViewSetup.StatsDialogRobberiesTitle, _workplacesViewSetup.StatsDialogRobberiesIncome, _robberies.Sum(r => IncomeUtils.GetActiveIncomePerSecond(_locationData.RobberySetup, r, MafiaContext.DataHelper.GetManager(r))));
					break;
				case 5:
					WorkplaceStatsView robberyStatsView = itemObject.GetComponent<WorkplaceStatsView>();
					robberyStatsView.Init(_workplacesViewSetup, _managersViewSetup);
					// Position 5 is the first robbery, so position - 5 indexes the list; position
					// 7 shows the third robbery.
					Robbery robbery = _robberies.ElementAt(position - 5);
					robberyStatsView.Setup(_locationData.RobberySetup, robbery, MafiaContext.DataHelper.GetManager(robbery));
					break;
			}
		}
	}
}
