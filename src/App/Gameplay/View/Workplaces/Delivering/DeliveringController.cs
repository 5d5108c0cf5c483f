/*
 * Runs a delivery workplace whose workers move when a collector drops a bag. While enabled, it
 * listens for COLLECTOR_BAG_DROPPED and starts the active workers one after another. Each worker's
 * finished move becomes player money and location income, and the location is saved. An income
 * broadcast follows, and the x2 controller is told. Spawned workers are placed between two anchors
 * and given the current CollectingController. SetCollectingController also pushes a new one to
 * workers already active.
 */
using DG.Tweening;
using System.Collections;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Collecting;
using Mafia.Library;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces.Delivering
{
    public class DeliveringController : WorkplaceController
    {
        [SerializeField] private Transform _startAnchor;
        [SerializeField] private Transform _endEndAnchor;        
        [SerializeField] private ActiveX2Controller _x2Controller;

        private CollectingController _collectingController;
        private Coroutine _makeMoveCoroutine;

        /// <summary>
        /// The listener is added here and removed in OnDisable, so a disabled controller does not
        /// react to bag drops.
        /// </summary>
        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.COLLECTOR_BAG_DROPPED, MakeWorkersMove);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.COLLECTOR_BAG_DROPPED, MakeWorkersMove);
        }

        /// <summary>
        /// A new bag drop cancels any stagger still running and starts over from the first worker,
        /// so at most one sequence runs at a time.
        /// </summary>
        private void MakeWorkersMove()
        {
            if (_makeMoveCoroutine != null)
                StopCoroutine(_makeMoveCoroutine);

            _makeMoveCoroutine = StartCoroutine(MakeWorkersMoveDelayed());
        }

        /// <summary>
        /// Workers start 0.9 seconds apart. With three workers, the second starts at 0.9 seconds
        /// and the third at 1.8, and the loop ends after a last wait at 2.7.
        /// </summary>
        private IEnumerator MakeWorkersMoveDelayed()
        {
            foreach (IWorkerController worker in _activeWorkers)
            {
                worker.MakeMove(false);
                yield return new WaitForSeconds(0.9f);
            }

            // Cleared once every worker has started, marking that no sequence is running.
            _makeMoveCoroutine = null;
        }

        protected override IWorkerController SpawnWorker()
        {
            IWorkerController worker = base.SpawnWorker();
            // Workers of this workplace must be DeliveryManController, or this cast throws.
            DeliveryManController deliveryManController = (DeliveryManController)worker;

            deliveryManController.transform.parent = _startAnchor.transform.parent;

            deliveryManController.SetPoints(_startAnchor, _endEndAnchor);
            // This may pass null if SetCollectingController has not run yet; that method later
            // updates every active worker.
            deliveryManController.SetCollectingController(_collectingController);

            return worker;
        }

        public void SetCollectingController(CollectingController collectingController)
        {
            _collectingController = collectingController;

            foreach (IWorkerController worker in _activeWorkers)
            {
                ((DeliveryManController)worker).SetCollectingController(collectingController);
            }
        }

        protected override void OnWorkerMoveCompleted(double moveValue)
        {
            Model.PlayerState.AppendMoneyCount(moveValue);
            _location.TotalIncomes += moveValue;
            MafiaContext.DataHelper.Set(_location);
            Messenger.Broadcast("MessageKeys_active_income_collected", new Bundle().Set(MessageKeys.MONEY_CHANGE_VALUE, moveValue));
            
            _x2Controller.OnDeliveringBagDropped(moveValue);
        }

        public DeliveryManController FirstDeliveringMan
        {
            // First throws InvalidOperationException when no worker is active.
            get { return (DeliveryManController)_activeWorkers.First(); }
        }       
    }
}
