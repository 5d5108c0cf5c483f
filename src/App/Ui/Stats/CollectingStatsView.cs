/*
 * Fills the base workplace stats row for the collecting workplace with the collector's face. It
 * replaces the worker name only when the view setup gives a non-empty collector name; an empty
 * string leaves the name text as base Setup left it.
 */
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;

namespace Mafia.App.Ui.Stats {
	public class CollectingStatsView : WorkplaceStatsView {
	    public override void Setup(WorkplaceSetup setup, Workplace workplace, Manager manager) {
		    base.Setup(setup, workplace, manager);
            
            _workerFaceImage.sprite = _workplacesViewSetup.CollectorFace;
            if (_workplacesViewSetup.CollectorName != "") {
                _workerNameText.SetText(_workplacesViewSetup.CollectorName);
            }
	    }
	}
}
