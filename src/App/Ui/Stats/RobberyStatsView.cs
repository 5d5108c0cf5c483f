/*
 * Extends the base workplace stats row for one robbery. It sets the robber face, then shows the
 * robbery number through the setup's number format and the robbery's per-second income through
 * LargeNumber.
 */
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.Library;
using Mafia.Library.View;
using UnityEngine;

namespace Mafia.App.Ui.Stats {
	public class RobberyStatsView : WorkplaceStatsView {
        [SerializeField]
        private LocalizedText _numberText;

        [SerializeField]
        private LocalizedText _incomeText;

	    public override void Setup(WorkplaceSetup setup, Workplace workplace, Manager manager) {
		    base.Setup(setup, workplace, manager);
		    
			_workerFaceImage.sprite = _workplacesViewSetup.RobberFace;
            // Only robbery number 1 gets the configured name, and only when it is non-empty; every
            // other robbery keeps the name text left by base Setup.
            if (workplace.Number == 1 && _workplacesViewSetup.RobberyName != "") {
                _workerNameText.SetText(_workplacesViewSetup.RobberyName);
            }
            
            _numberText.SetText(_workplacesViewSetup.StatsDialogNumberFormat, workplace.Number);
            _incomeText.SetText("StatsDialog_robbery_income_format", LargeNumber.ToString(IncomeUtils.GetActiveIncomePerSecond(setup, workplace, manager)));
	    }
	}
}
