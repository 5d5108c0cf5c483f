/*
 * Runs a robbery workplace whose robbers fill a money bag kept on the workplace model. Once the
 * workplace is purchased, Setup shows its number and the bag, and it always passes the workplace
 * to the skin controller. Each robber drop adds to BagMoney, saves the workplace and refreshes the
 * bag. GiveMoney takes money back out, up to a limit. Spawned robbers get the start and end
 * anchors, plus the door anchor when one is assigned.
 */
using DG.Tweening;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Managing;
using Mafia.Library;
using Mafia.Library.Utils;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces.Robbery
{
    public class RobberyController : WorkplaceController
    {
        [SerializeField] private TextMeshPro _numberText;
        [SerializeField] private Transform _startAnchor;
        [SerializeField] private Transform _endEndAnchor;
        [SerializeField] private Transform _doorAnchor;
        [SerializeField] private GameObject _elevatorPoint;
        [SerializeField] private GameObject _bag;
        [SerializeField] private TextMeshPro _bagMoneyText;

        private string _skinName;
        private IRobberySkinController _skinController;

        public string SkinName
        {
            get { return _skinName; }
            set { _skinName = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            // A component implementing IRobberySkinController must sit on the same GameObject,
            // because Setup calls it without a null check.
            _skinController = GetComponent<IRobberySkinController>();
        }

        public override void Setup(LocationData locationData, Model.Locations.Location location, WorkplaceSetup workplaceSetup, Workplace workplace)
        {
            base.Setup(locationData, location, workplaceSetup, workplace);

            if (workplace != null && workplace.Purchased)
            {
                if (_numberText != null)
                {
                    _numberText.text = workplace.Number.ToString();
                }

                UpdateBagMoney();
            }

            // Runs even for a workplace not yet purchased; if workplace is null, the cast passes
            // null on to the skin controller.
            _skinController.Setup((Model.Workplaces.Robbery)workplace);
        }

        protected override IWorkerController SpawnWorker()
        {
            IWorkerController worker = base.SpawnWorker();
            RobberController robberController = (RobberController)worker;

            robberController.transform.parent = _startAnchor.transform.parent;

            // With a door anchor, the robber gets the three-point setup that its bank path reads.
            if (_doorAnchor != null)
            {
                robberController.SetPoints(_startAnchor, _endEndAnchor, _doorAnchor);
            }

            else
            {
                robberController.SetPoints(_startAnchor, _endEndAnchor);
            }

            return worker;
        }

        protected override void OnWorkerMoveCompleted(double moveValue)
        {
            // Each drop's value is added and saved before the bag display updates.
            _workplace.BagMoney += moveValue;
            MafiaContext.DataHelper.Set(_workplace);
            UpdateBagMoney();
        }

        public bool HasBagMoney()
        {
            return _workplace.BagMoney > 0;
        }

        public double GiveMoney(double maxCount)
        {
            // Never gives more than the bag holds. With BagMoney 30 and maxCount 50, it returns 30
            // and empties the bag, which then hides.
            double count = MathA.Min(maxCount, _workplace.BagMoney);
            _workplace.BagMoney -= count;
            MafiaContext.DataHelper.Set(_workplace);
            UpdateBagMoney();

            return count;
        }

        private void UpdateBagMoney()
        {
            if (_workplace.BagMoney > 0)
            {
                _bagMoneyText.text = LargeNumber.ToString(_workplace.BagMoney);
                _bag.SetActive(true);
                _bagMoneyText.gameObject.SetActive(true);
            }
            else
            {
                // The bag object's hide goes through DelayedHide, while the text hides in the same
                // call.
                StartCoroutine(DelayedHide());
                _bagMoneyText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The bag object is hidden at the end of the frame rather than at once, unless money came
        /// back meanwhile; the text is hidden immediately.
        /// </summary>
        private IEnumerator DelayedHide()
        {
            yield return new WaitForEndOfFrame();
            if (_workplace.BagMoney <= 0) _bag.SetActive(false);
        }

        public GameObject ElevatorPoint
        {
            get { return _elevatorPoint; }
        }

        public RobberController FirstRobber
        {
            // First throws InvalidOperationException when no robber is active.
            get { return (RobberController)_activeWorkers.First(); }
        }

        public ManagerView ManagerView
        {
            get { return _managerView; }
        }
    }
}
