/*
 * Keeps the money a collecting workplace holds in its bag and shows it as a bag object with an
 * amount label. The collector's finished trips add money through OnWorkerMoveCompleted, and
 * callers such as DeliveryManController take it out with HasMoney and GiveMoney. Each change is
 * saved through MafiaContext.DataHelper.Set and then redrawn by UpdateBagMoney.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Robbery;
using Mafia.Library;
using Mafia.Library.Utils;
using TMPro;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces.Collecting
{
    public class CollectingController : WorkplaceController
    {
        [SerializeField] private GameObject _bag;
        [SerializeField] private Transform _bagDropPoint;
        [SerializeField] private TextMeshPro _bagMoneyText;
        [SerializeField] private Transform _deliveringElevatorPoint;

        /// <summary>
        /// Passed as a list to each worker spawned later through SetPoints, so waypoints added
        /// before a spawn still reach that worker.
        /// </summary>
        private readonly List<RobberyController> _wayPoints = new List<RobberyController>();

        /// <summary>
        /// Holds only the most recently spawned worker, so a worker must exist before AddWayPoint
        /// runs, or before a deposit is redrawn while a drop point is set.
        /// </summary>
        private CollectorController _collectorController;

        public override void Setup(LocationData locationData, Location location, WorkplaceSetup workplaceSetup,
            Workplace workplace)
        {
            base.Setup(locationData, location, workplaceSetup, workplace);
            UpdateBagMoney(false);
        }

        public void AddWayPoint(RobberyController robberyController)
        {
            _wayPoints.Add(robberyController);
            _collectorController.AddWayPoint(robberyController);
        }

        public bool HasMoney()
        {
            return _workplace.BagMoney > 0;
        }

        public double GiveMoney(double maxCount)
        {
            // Takes no more than the bag holds: asked for 50 with 30 in the bag, it returns 30 and
            // leaves 0, which starts the delayed bag hide.
            double result = MathA.Min(maxCount, _workplace.BagMoney);
            _workplace.BagMoney -= result;
            MafiaContext.DataHelper.Set(_workplace);

            // Passing true leaves the bag where it is instead of sending it back from the
            // collector's drop position.
            UpdateBagMoney(true);

            return result;
        }

        /// <summary>
        /// Uses as, so a first worker of another type gives null, and First throws when there are
        /// no active workers.
        /// </summary>
        public CollectorController FirstCollector => _activeWorkers.First() as CollectorController;

        protected override IWorkerController SpawnWorker()
        {
            IWorkerController worker = base.SpawnWorker();
            _collectorController = worker as CollectorController;
            _collectorController.SetPoints(_deliveringElevatorPoint, _wayPoints);
            return worker;
        }

        protected override void OnWorkerMoveCompleted(double moveValue)
        {
            // Each finished collector trip adds its value here, and a zero value is still saved
            // and redrawn.
            _workplace.BagMoney += moveValue;

            MafiaContext.DataHelper.Set(_workplace);

            UpdateBagMoney(false);
        }

        private void UpdateBagMoney(bool isGiveMoney)
        {
            if (_workplace.BagMoney > 0)
            {
                _bagMoneyText.text = LargeNumber.ToString((_workplace.BagMoney));

                _bag.SetActive(true);
                if (_bagDropPoint != null && !isGiveMoney)
                {
                    // The bag starts at the collector's drop position and slides to the drop
                    // point, snapping at once when under 0.04 units away and taking 0.1 s
                    // otherwise, while it turns to the collector's drop rotation over 0.5 s.
                    _bag.transform.position = _collectorController.DropPosition.position;

                    if (Vector2.Distance(_bag.transform.position, _bagDropPoint.position) < 0.04f)
                    {
                        _bag.transform.DOMove(_bagDropPoint.position, 0);
                    }
                    else
                    {
                        _bag.transform.DOMove(_bagDropPoint.position, 0.1f);
                    }


                    _bag.transform.DORotate(_collectorController.DropPosition.rotation.eulerAngles, 0.5f);
                }

                _bagMoneyText.gameObject.SetActive(true);
            }
            else
            {
                // The bag is hidden after 0.2 s unless money came back meanwhile, but the amount text
                // is hidden at once. The bag is reset to the drop point for its next appearance.
                StartCoroutine(DelayedBagHide());
                _bagMoneyText.gameObject.SetActive(false);
                if (_bagDropPoint != null)
                {
                    _bag.transform.position = _bagDropPoint.position;
                    _bag.transform.rotation = _bagDropPoint.rotation;
                }
            }
        }

        private IEnumerator DelayedBagHide()
        {
            yield return new WaitForSeconds(.2f);
            if (_workplace.BagMoney <= 0) _bag.SetActive(false);
        }
    }
}
