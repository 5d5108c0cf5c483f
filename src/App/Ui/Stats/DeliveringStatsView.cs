/*
 * Fills the base workplace stats row for the delivering workplace with the delivery boy's face. It
 * replaces the worker name only when the view setup's delivery boy name is non-empty; otherwise
 * the name text stays as base Setup left it.
 */
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;

namespace Mafia.App.Ui.Stats {
    public class DeliveringStatsView : WorkplaceStatsView {
	    public override void Setup(WorkplaceSetup setup, Workplace workplace, Manager manager) {
		    base.Setup(setup, workplace, manager);

            _workerFaceImage.sprite = _workplacesViewSetup.DeliveryBoyFace;
            if (_workplacesViewSetup.DeliveryBoyName != "") {
                _workerNameText.SetText(_workplacesViewSetup.DeliveryBoyName);
            }
	    }
    }
}
