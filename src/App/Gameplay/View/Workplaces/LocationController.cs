/*
 * Builds and runs one location's workplaces for the serialized LocationType. Awake resolves the
 * Location model and LocationData and makes sure the balance tables exist. Start then wires the
 * collecting workplace, one robbery floor per saved robbery stacked downward under delivering, and
 * finally delivering. The buy view's handlers pick a skin and open the floor dialog, whose
 * callback charges the player and spawns the new floor. The callback also moves the buy view under
 * the new floor, or hides it at the maximum. A speed-up flag is stored so that floors spawned
 * later inherit it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.Gameplay.View.Workplaces.Collecting;
using Mafia.App.Gameplay.View.Workplaces.Delivering;
using Mafia.App.Gameplay.View.Workplaces.Robbery;
using Mafia.App.Ui;
using Mafia.App.View;
using Mafia.Library;
using Mafia.Library.Common;
using UnityEngine;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public class LocationController : MonoBehaviour
    {
        /// <summary>
        /// Stored as a long through Context.DataHelper; 0 means the location has never started, and
        /// the first Start grants 5 money once and sets it to 1.
        /// </summary>
        private const string IS_FIRST_START_KEY = "is_first_start_key";

        [SerializeField] private LocationType _locationType;
        [SerializeField] private float _deliveryShift;
        /// <summary>
        /// The vertical gap between stacked robbery floors; _deliveryShift is the gap below
        /// delivering for the first floor and also the gap below the last floor for the buy view.
        /// </summary>
        [SerializeField] private float _robberyShift = 4.2f;
        [SerializeField] private CameraController _cameraController;
        [SerializeField] private DeliveringController _deliveringController;
        [SerializeField] private CollectingController _collectorController;
        [SerializeField] private RobberyController _robberyPrefab;
        [SerializeField] private BuyWorkplaceView _buyWorkplaceView;
        [SerializeField] private ManagersViewSetup _managersViewSetup;
        [SerializeField] private WorkplacesViewSetup _workplacesViewSetup;
        [SerializeField] private WorkplacesPreviewSetup _workplacesPreviewSetup;
        
        /// <summary>
        /// Kept in spawn order, so Count + 1 is always the number of the next floor to buy, and
        /// Last() is the lowest floor on screen.
        /// </summary>
        private List<RobberyController> _robberyControllers = new List<RobberyController>();
        private MafiaDialogsContainer _dialogsContainer;
        private GameController _gameController;
        private BonusesController _bonusesController;
        private Location _location;
        private LocationData _locationData;
        /// <summary>
        /// Remembered so SpawnRobbery can apply the current speed-up state to floors bought after
        /// the toggle.
        /// </summary>
        private bool _speedUpActive;

        public float RobberyShift => _robberyShift;
        public int RobberiesCount => _robberyControllers.Count;
        /// <summary>
        /// First() throws on an empty list, so callers need at least one spawned floor.
        /// </summary>
        public RobberyController FirstRobbery => _robberyControllers.First();
        public CollectingController CollectingController => _collectorController;
        public DeliveringController DeliveringController => _deliveringController;
        public ManagersViewSetup ManagersViewSetup => _managersViewSetup;
        public WorkplacesViewSetup WorkplacesViewSetup => _workplacesViewSetup;
        public Location Location => _location;
        public LocationData LocationData => _locationData;

        private void Awake()
        {
            // Helpers are activated before IncomeHelper is read; because this runs in Awake,
            // _location and _locationData are set before this object's Start.
            MafiaContext.ActivateHelpers();
            _location = LocationUtils.GetLocation(_locationType);
            _locationData = MafiaContext.IncomeHelper.LocationDataContainer.Get(_locationType);
            GameBalance.InitializeIfNeed(_locationData, _workplacesViewSetup);
        }

        private void Start()
        {
            _dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
            _gameController = FindObjectOfType<GameController>();
            _bonusesController = GetComponent<BonusesController>();
            // Bonuses are initialized with the location before any workplace controller is added
            // to them.
            _bonusesController.Init(_location);

            var collecting = MafiaContext.DataHelper.GetCollectingWorkplace(_locationType);
            GameBalance.InitializeWorkplace(_locationData.CollectingSetup, collecting);
            _collectorController.Setup(_locationData, _location, _locationData.CollectingSetup, collecting);
            var collectingManager = MafiaContext.DataHelper.GetManager(collecting);
            _bonusesController.AddWorkplaceController(_collectorController);

            // Sorted by Number so each spawn stacks below the previous floor in number order,
            // matching the Count + 1 numbering used when buying.
            var robberies = MafiaContext.DataHelper.GetRobberyWorkplaces(_locationType).OrderBy(robbery => robbery.Number).ToList();

            foreach (var robbery in robberies)
            {
                GameBalance.InitializeWorkplace(_locationData.RobberySetup, robbery);
                var robberyManager = MafiaContext.DataHelper.GetManager(robbery);
                SpawnRobbery(robbery, robberyManager);
            }

            // The collecting manager is set only after every robbery has been spawned and added as
            // a collecting waypoint.
            _collectorController.SetManager(collectingManager);
            _buyWorkplaceView.SetBuyClickForMoneyHandler(ShowBuyRobberyForMoneyDialog);
            _buyWorkplaceView.SetBuyClickForDiamondsHandler(ShowBuyRobberyForDiamondsDialog);
            // Positions and prices the buy view for floor Count + 1 once the saved floors exist,
            // or hides it if the maximum is reached.
            UpdateBuyRobberyView();

            var delivering = MafiaContext.DataHelper.GetDeliveringWorkplace(_locationType);
            GameBalance.InitializeWorkplace(_locationData.DeliveringSetup, delivering);
            _deliveringController.Setup(_locationData, _location, _locationData.DeliveringSetup, delivering);
            var deliveringManager = MafiaContext.DataHelper.GetManager(delivering);
            _deliveringController.SetManager(deliveringManager);
            _deliveringController.SetCollectingController(_collectorController);
            _bonusesController.AddWorkplaceController(_deliveringController);

            // Runs once per saved data: the key is set to 1 before the 5 money is added.
            if (Context.DataHelper.GetLong(IS_FIRST_START_KEY) == 0)
            {
                Context.DataHelper.SetLong(IS_FIRST_START_KEY, 1);
                PlayerState.AppendMoneyCount(5);
            }
        }

        private RobberyController SpawnRobbery(Mafia.App.Gameplay.Model.Workplaces.Robbery robbery, Manager manager)
        {
            // Parented to the delivering workplace's parent so floors live in the same space as
            // delivering.
            var robberyObject = Instantiate(_robberyPrefab.gameObject, _deliveringController.transform.parent);
            var robberyController = robberyObject.GetComponent<RobberyController>();
            var basePosition = _deliveringController.transform.position;
            // Example: with delivering at y 10, _deliveryShift 3 and _robberyShift 4.2, floors
            // land at y 7, 2.8 and -1.4.
            var robberyPosition = _robberyControllers.Count > 0 ? _robberyControllers.Last().transform.position - new Vector3(0, _robberyShift, 0) : basePosition - new Vector3(0, _deliveryShift, 0);
            robberyObject.transform.position = robberyPosition;
            robberyController.Setup(_locationData, _location, _locationData.RobberySetup, robbery);
            robberyController.SetManager(manager);
            _robberyControllers.Add(robberyController);
            _bonusesController.AddWorkplaceController(robberyController);
            _collectorController.AddWayPoint(robberyController);
            // Each spawn moves the camera's lowest-floor mark to the newest floor.
            _cameraController.LastFloorYPosition = robberyController.transform.position.y;
            // Applies the stored flag so a floor bought during speed-up runs at the same speed as
            // the others.
            robberyController.SetSpeedUpActive(_speedUpActive);
            return robberyController;
        }

        private void ShowBuyRobberyForMoneyDialog()
        {
            // Floor numbers are 1-based; with three floors the next is 4.
            var nextRobberyNumber = _robberyControllers.Count + 1;
            int skinNumber;

            // Below the skin count a floor takes the skin equal to its number; from there on the
            // skin is random.
            if (nextRobberyNumber < _workplacesViewSetup.RobberySkinsCount)
            {
                skinNumber = nextRobberyNumber;
            }
            else
            {
                // The previous floor's skin, or 0 if none is found; 0 is never drawn, so it never
                // forces a reroll.
                var previousRobberySkinNumber = MafiaContext.DataHelper.GetRobberyWorkplace(_locationType, nextRobberyNumber - 1)?.SkinNumber ?? 0;

                do
                {
                    // Integer Random.Range excludes the upper bound, so skins are drawn from 1 to
                    // count - 1. The reroll to avoid repeating the previous floor's skin runs only
                    // with more than 2 skins. With exactly 2 skins, 1 is the only possible draw
                    // and rerolling could never end.
                    skinNumber = UnityEngine.Random.Range(1, _workplacesViewSetup.RobberySkinsCount);
                }
                while (skinNumber == previousRobberySkinNumber && _workplacesViewSetup.RobberySkinsCount > 2);
            }
            
            // false marks a money purchase; the dialog calls BuyNewFloorForMoney with the skin it
            // finally uses.
            _dialogsContainer.ShowOpenFloorDialog("BuyWorkplaceDialog_title", _locationData.RobberySetup, _robberyControllers.Count + 1, skinNumber, false, _workplacesPreviewSetup, BuyNewFloorForMoney);
        }

        /// <summary>
        /// Same skin choice as the money path, but it opens the dialog in diamond mode with the
        /// diamond purchase callback.
        /// </summary>
        private void ShowBuyRobberyForDiamondsDialog()
        {
            var nextRobberyNumber = _robberyControllers.Count + 1;
            int skinNumber;

            if (nextRobberyNumber < _workplacesViewSetup.RobberySkinsCount)
            {
                skinNumber = nextRobberyNumber;
            }
            else
            {
                var previousRobberySkinNumber = MafiaContext.DataHelper.GetRobberyWorkplace(_locationType, nextRobberyNumber - 1)?.SkinNumber ?? 0;

                do
                {
                    skinNumber = UnityEngine.Random.Range(1, _workplacesViewSetup.RobberySkinsCount);
                }
                while (skinNumber == previousRobberySkinNumber && _workplacesViewSetup.RobberySkinsCount > 2);
            }
            
            _dialogsContainer.ShowOpenFloorDialog("BuyWorkplaceDialog_title", _locationData.RobberySetup, _robberyControllers.Count + 1, skinNumber, true, _workplacesPreviewSetup, BuyNewFloorForDiamonds);
        }
        
        private void BuyNewFloorForMoney(int skinNumber)
        {
            var nextRobberyNumber = _robberyControllers.Count + 1;
            // The price is recomputed when the purchase runs, and both the balance and the floor
            // limit are checked again; if either fails, nothing happens.
            var price = GameBalance.GetWorkplacePrice(_locationData.RobberySetup, nextRobberyNumber);
            
            if (PlayerState.GetMoneyCount() >= price && _robberyControllers.Count < _locationData.MaxRobberyCount)
            {
                Context.SoundPlayer.PlaySound("new_floor", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                Context.SoundPlayer.PlaySound("buy", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                PlayerState.AppendMoneyCount(-price);
                // Only money purchases add to TotalExpenses, and the location is saved right
                // after.
                _location.TotalExpenses += price;
                MafiaContext.DataHelper.Set(_location);
                // Order matters: BuyRobbery creates the workplace record, which is initialized,
                // then spawned with its manager, before the buy view moves to the next floor
                // number.
                var nextRobbery = GameBalance.BuyRobbery(_locationData, nextRobberyNumber, _workplacesViewSetup, skinNumber);
                GameBalance.InitializeWorkplace(_locationData.RobberySetup, nextRobbery);
                SpawnRobbery(nextRobbery, MafiaContext.DataHelper.GetManager(nextRobbery));
                UpdateBuyRobberyView();
                AnalyticsUtils.SendWorkplacePurchased(_locationType, nextRobbery, price, AnalyticsUtils.CurrencyType.Money);
                Messenger.Broadcast(MessageKeys.ROBBERY_PURCHASED, new Bundle().Set(MessageKeys.ROBBERY_PURCHASED_VALUE, nextRobbery));
                // In City, buying floor 2 triggers the prize check and floors 3 and up trigger the
                // rate-app check. Every purchase in other locations triggers the rate-app check.
                if (nextRobberyNumber == 2 && _location.Type == LocationType.City)
                    FindObjectOfType<GameController>().CheckPrizes();
                if (nextRobberyNumber >= 3 && _location.Type == LocationType.City)
                    FindObjectOfType<GameController>().CheckWhetherNeedToShowRateAppDialog();
                else if (_location.Type != LocationType.City)
                    FindObjectOfType<GameController>().CheckWhetherNeedToShowRateAppDialog();
            }
        }
        
        /// <summary>
        /// True only in City once at least two floors exist.
        /// </summary>
        public bool CheckFloorsToShowPrize()
        {
            if (_location.Type == LocationType.City && _robberyControllers.Count > 1)
                return true;
            return false;
        }
        
        private void BuyNewFloorForDiamonds(int skinNumber)
        {
            var nextRobberyNumber = _robberyControllers.Count + 1;
            var price = GameBalance.GetWorkplacePriceDiamonds(_locationData.RobberySetup, nextRobberyNumber);
            
            // The same checks as the money path, but against the diamond balance and diamond
            // price.
            if (PlayerState.GetDiamondsCount() >= price && _robberyControllers.Count < _locationData.MaxRobberyCount)
            {
                Context.SoundPlayer.PlaySound("new_floor", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                Context.SoundPlayer.PlaySound("buy", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                // Diamond purchases do not add to the location's TotalExpenses.
                PlayerState.AppendDiamondsCount(-price);
                var nextRobbery = GameBalance.BuyRobbery(_locationData, nextRobberyNumber, _workplacesViewSetup, skinNumber);
                GameBalance.InitializeWorkplace(_locationData.RobberySetup, nextRobbery);
                SpawnRobbery(nextRobbery, MafiaContext.DataHelper.GetManager(nextRobbery));
                UpdateBuyRobberyView();
                AnalyticsUtils.SendWorkplacePurchased(_locationType, nextRobbery, price, AnalyticsUtils.CurrencyType.Diamonds);
                Messenger.Broadcast(MessageKeys.ROBBERY_PURCHASED, new Bundle().Set(MessageKeys.ROBBERY_PURCHASED_VALUE, nextRobbery));
                if (nextRobberyNumber == 2 && _location.Type == LocationType.City)
                    FindObjectOfType<GameController>().CheckPrizes();
                if (nextRobberyNumber >= 3 && _location.Type == LocationType.City)
                    FindObjectOfType<GameController>().CheckWhetherNeedToShowRateAppDialog();
                else if (_location.Type != LocationType.City)
                    FindObjectOfType<GameController>().CheckWhetherNeedToShowRateAppDialog();
            }
        }

        private void UpdateBuyRobberyView()
        {
            // Example: with MaxRobberyCount 5 and five floors the view hides; with four it shows
            // the prices for floor 5.
            if (_robberyControllers.Count < _locationData.MaxRobberyCount)
            {
                _buyWorkplaceView.gameObject.SetActive(true);
                var lastFloorPosition = _robberyControllers.Count > 0 ? _robberyControllers.Last().transform.position : _deliveringController.transform.position;
                // The buy view sits _deliveryShift below the last floor, or below delivering when
                // there are no floors.
                _buyWorkplaceView.transform.position =  lastFloorPosition - new Vector3(0, _deliveryShift, 0);
                
                _buyWorkplaceView.SetPrices(GameBalance.GetWorkplacePrice(_locationData.RobberySetup, _robberyControllers.Count + 1), GameBalance.GetWorkplacePriceDiamonds(_locationData.RobberySetup, _robberyControllers.Count + 1));
            }
            else
            {
                _buyWorkplaceView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Stored as well as pushed to the current workplaces, so floors spawned later pick it up
        /// in SpawnRobbery.
        /// </summary>
        public void SetSpeedUpActive(bool active)
        {
            _speedUpActive = active;
            _deliveringController.SetSpeedUpActive(active);
            _collectorController.SetSpeedUpActive(active);

            foreach (var robbery in _robberyControllers)
            {
                robbery.SetSpeedUpActive(active);
            }
        }
    }
}
