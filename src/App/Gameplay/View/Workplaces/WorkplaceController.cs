/*
 * Drives one workplace's scene view: it shows or hides the workplace, keeps a pool of worker
 * objects in step with the model, and handles upgrades and managers through dialogs. Setup must
 * run first, after Awake, because every other method reads the location, setup and workplace it
 * stores. Purchases check the player's money, then change the model, persist it through
 * MafiaContext.DataHelper, refresh the affected workers and views, and broadcast a message.
 * Manager changes go through SetManager, which pushes the manager to every active worker and, when
 * one is set, makes them move. Each spawned worker reports finished moves to the abstract
 * OnWorkerMoveCompleted, which subclasses implement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.Model.Workplaces.Upgrades;
using Mafia.App.Gameplay.View.Workplaces.Managing;
using Mafia.App.Ui.Managers;
using Mafia.Library;
using Mafia.Library.Collections;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Mafia.App.Gameplay.View.Workplaces {
    /// <summary>
    /// Класс контроллера предприятия.
    /// </summary>
    public abstract class WorkplaceController : MonoBehaviour, ManagersListDialog.ICallback {

        /// <summary>
        /// Shown only while the workplace is purchased; Setup toggles it.
        /// </summary>
        [SerializeField]
        private GameObject _rootView = null;

        [SerializeField]
        private UpgradeWorkplaceView _upgradeView = null;

        [SerializeField]
        public ManagerView _managerView = null;

        [SerializeField]
        public BonusView _bonusView = null;

        /// <summary>
        /// Spawned workers are placed at this anchor's position, and its parent also becomes the
        /// parent for pooled worker objects.
        /// </summary>
        [SerializeField]
        private GameObject _workerSpawnAnchor = null;

        [SerializeField]
        private GameObject _workerPrefab = null;

        protected MafiaDialogsContainer _dialogsContainer = null;

        protected LocationData _locationData = null;
        protected Location _location = null;
        protected WorkplaceSetup _workplaceSetup = null;
        protected Workplace _workplace = null;
        protected Manager _manager = null;
        protected Bonus _bonus = null;
        protected Action<Workplace> _onBonusClick = null;

        /// <summary>
        /// Workers are taken from this pool rather than instantiated directly.
        /// </summary>
        private GameObjectPool _workersPool = null;
		protected List<IWorkerController> _activeWorkers = null;
        /// <summary>
        /// Holds the open managers list dialog and stays null otherwise, so a second click cannot
        /// open another copy.
        /// </summary>
        private ManagersListDialog _managersListDialog = null;

        /// <summary>
        /// Kept so that workers spawned after a speed-up starts get the same speed.
        /// </summary>
        private bool _speedUpActive = false;

        /// <summary>
        /// Creates the pool and worker list that Setup and SpawnWorker depend on, so it must run
        /// before either.
        /// </summary>
        protected virtual void Awake()
        {
            _workersPool = new GameObjectPool(_workerPrefab, _workerSpawnAnchor.transform.parent);
            _activeWorkers = new List<IWorkerController>();

            _dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();

            _managerView.SetClickHandler(delegate(Manager m)
            {
                // A click opens the managers list when a manager is assigned or the location has
                // free managers; with neither, there is nothing to pick, so the hire dialog opens
                // instead.
                if (m != null || MafiaContext.DataHelper.GetFreeManagers(_location.Type).Count > 0)
                {
                    ShowManagersListDialog();
                }
                else
                {
                    ShowHireNewManagerDialog();
                }
            });

            // Forwards the click with this workplace so the listener set by SetBonusClickListener
            // knows which one was tapped.
            _bonusView.SetClickHandler(() => _onBonusClick(_workplace));
        }
        /// <summary>
        /// Метод обновления контроллера.
        /// </summary>
        /// <param name="locationData">данные локации</param> 
        /// <param name="location">локация</param> 
        /// <param name="workplaceSetup">настройки предприятия</param> 
        /// <param name="workplace">предприятие</param> 
        public virtual void Setup(LocationData locationData, Location location, WorkplaceSetup workplaceSetup, Workplace workplace)
        {
            _location = location;
            _locationData = locationData;
            _workplaceSetup = workplaceSetup;
            _workplace = workplace;

            // An unpurchased workplace keeps no workers spawned and its root view hidden.
            if (workplace.Purchased)
            {
                // Starts from the current count, so calling Setup again only adds the missing
                // workers: with 2 active and WorkersCount 5, it spawns 3.
                for (int i = _activeWorkers.Count; i < workplace.WorkersCount; i++)
                {
                    SpawnWorker();
                }

                _upgradeView.Setup(workplace, ShowUpgradesDialog);
                _rootView.gameObject.SetActive(true);
            }
            else
            {
                _rootView.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Метод установки менеджера.
        /// </summary>
        /// <param name="manager">менеджер</param> 
        public void SetManager(Manager manager)
        {
            // Every active worker gets the new manager; with a manager set, each moves at once
            // with the random flag true, while null only clears them.
            _manager = manager;
            _managerView.SetManager(manager);
            if (_workplace.Purchased)
            {
                foreach (IWorkerController worker in _activeWorkers)
                {
                    worker.SetManager(_manager);   
                    if (manager != null)
                    {
                        worker.MakeMove(true);
                    } 
                }
            }
        }

        /// <summary>
        /// Same assignment as SetManager(Manager), but the worker moves are staggered over a
        /// coroutine and the random flag is chosen by the caller.
        /// </summary>
        public void SetManager(Manager manager, bool withRandom)
        {
            _manager = manager;
            _managerView.SetManager(manager);
            if (_workplace.Purchased)
            {
                StartCoroutine(DelayedMove(manager, withRandom));
            }
        }   

        /// <summary>
        /// Moves workers one at a time with 0.8 seconds between them, so five workers take about
        /// four seconds. Each worker receives the _manager field as it stands on its turn, while
        /// the move depends on the manager passed in.
        /// </summary>
        private IEnumerator DelayedMove(Manager manager, bool withRandom)
        {
            foreach (IWorkerController worker in _activeWorkers)
            {
                worker.SetManager(_manager);

                if (manager != null)
                {
                    worker.MakeMove(withRandom);
                }

                yield return new WaitForSeconds(0.8f);
            }
        }

        /// <summary>
        /// Stores the flag and applies it to all current workers; SpawnWorker applies it to later
        /// ones.
        /// </summary>
        public void SetSpeedUpActive(bool active)
        {
            _speedUpActive = active;

            foreach (IWorkerController worker in _activeWorkers)
            {
                worker.SetSpeedUp(active);
            }
        }
        /// <summary>
        /// Метод установки бонуса.
        /// </summary>
        /// <param name="bonus">бонус</param> 
        public void SetBonus(Bonus bonus)
        {
            // The bonus view shows only bonuses placed on the workplace, yet all workers receive
            // the bonus whatever its place type.
            _bonus = bonus;

            if (bonus != null && bonus.PlaceType == BonusPlaceType.Workplace)
            {
                _bonusView.SetBonus(bonus);
            }
            else
            {
                _bonusView.SetBonus(null);
            }

            foreach (IWorkerController worker in _activeWorkers)
            {
                worker.SetBonus(bonus);
            }
        }

        /// <summary>
        /// Passes the waiting state straight to the bonus view.
        /// </summary>
        public void SetWaitingForBonus(bool waiting)
        {
            _bonusView.SetWaiting(waiting);
        }

        public void SetBonusClickListener(Action<Workplace> onBonusClick)
        {
            _onBonusClick = onBonusClick;
        }

        /// <summary>
        /// Метод обработки завершения хода работника.
        /// </summary>
        protected abstract void OnWorkerMoveCompleted(double moveValue);
        /// <summary>
        /// Метод покупки улучшения.
        /// </summary>
        /// <param name="upgradeInfo">существующее улучшение</param> 
        private void OnBuyUpgradeClicked(CalculatedUpgradeInfo upgradeInfo)
        {
            // Costs a price no higher than the current money count, so exact money is enough.
            if (upgradeInfo.Price <= PlayerState.GetMoneyCount())
            {
                // Steps run in order: apply the upgrade to the model, charge the player, count the
                // cost in the location's expenses, then persist the location.
                GameBalance.ApplyUpgradeInfo(_workplaceSetup, _workplace, upgradeInfo);
                PlayerState.AppendMoneyCount(-upgradeInfo.Price, 0f);
                _location.TotalExpenses += upgradeInfo.Price;
                MafiaContext.DataHelper.Set(_location);

                // Existing workers are set up again so they pick up the upgraded stats.
                foreach (IWorkerController worker in _activeWorkers)
                {
                    worker.Setup(_workplaceSetup, _workplace);
                }

                // An upgrade can add workers; each new one starts moving at once with the random
                // flag false.
                for (int i = 0; i < upgradeInfo.WorkersCountBonus; i++)
                {
                    SpawnWorker().MakeMove(false);
                }

                // Refreshes the upgrade view so it shows the workplace's new state.
                _upgradeView.Setup(_workplace, ShowUpgradesDialog);

                AnalyticsUtils.SendWorkplaceUpgradePurchased(_workplace.LocationType,
                                                             _workplace,
                                                             upgradeInfo.LevelsCount,
                                                             upgradeInfo.Price);
                // Listeners get the upgraded workplace and the bought upgrade in the bundle.
                Messenger.Broadcast(MessageKeys.UPGRADE_PURCHASED, new Bundle().Set(MessageKeys.WORKPLACE_VALUE, _workplace).Set("MessageKeys_upgrade_info_value", upgradeInfo));
            }
            else
            {
                // Without enough money nothing changes; the no-money dialog's action opens the
                // premium shop.
                MafiaDialogsContainer dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowNoMoneyDialog("no_money_title", "no_money_message",
                                                   delegate { dialogsContainer.ShowPremShopDialog(0.32f); });
            }
        }
        /// <summary>
        /// Метод создания рабочего.
        /// </summary>
        protected virtual IWorkerController SpawnWorker()
        {
            // Takes a worker from the pool, places it at the anchor, gives it the current setup,
            // manager and move handler, and only then adds it to the active list.
            GameObject workerInstance = _workersPool.Obtain();
            workerInstance.transform.position = _workerSpawnAnchor.transform.position;

            IWorkerController worker = workerInstance.GetComponent<IWorkerController>();
            worker.Setup(_workplaceSetup, _workplace);
            worker.SetManager(_manager);
            worker.SetMoveCompletedHandler(OnWorkerMoveCompleted);
            _activeWorkers.Add(worker);

            worker.SetSpeedUp(_speedUpActive);

            // Returned so callers such as OnBuyUpgradeClicked can start its first move.
            return worker;
        }
        /// <summary>
        /// Метод вызова диалога с обновлениями предприятия.
        /// </summary>
        public void ShowUpgradesDialog()
        {
            // Does nothing while any other dialog is open.
            if (!_dialogsContainer.HasActiveDialog())
            {
                LocationController controller = FindObjectOfType<LocationController>();
                _dialogsContainer.ShowBuyUpgradesDialog(_workplaceSetup, _workplace, controller.WorkplacesViewSetup,
                                                        OnBuyUpgradeClicked);
            }
        }
        /// <summary>
        /// Метод вызова диалога со списком менеджеров.
        /// </summary>
        private void ShowManagersListDialog()
        {
            // The callback passed last sets the field back to null, which lets a later call open
            // the list again.
            if (_managersListDialog == null)
            {
                _managersListDialog = _dialogsContainer.ShowManagersListDialog(_locationData,
                    _location, _workplace, _managerView.ManagersViewSetup, this,
                    (dialog) => { _managersListDialog = null; }
                );
            }
        }
        /// <summary>
        /// Метод создания диалога с информацией о найме менеджера.
        /// </summary>
        private void ShowHireNewManagerDialog()
        {
            // The candidate gets a random view type drawn from every ManagerViewType value and
            // random name and history keys from the managers view setup.
            var managerTypes = Enum.GetValues(typeof(ManagerViewType)).Cast<ManagerViewType>().ToList();

            // The price is asked from GameBalance for this location, and the hire dialog hands it
            // back to HireNewManager.
            double nextManagerPrice = GameBalance.GetNextManagerPrice(_locationData, _location);

            _dialogsContainer.ShowHireManagerDialog(
                _managerView.ManagersViewSetup,
                managerTypes.Random(1, -1), _managerView.ManagersViewSetup.GetRandomNameKey(), _managerView.ManagersViewSetup.GetRandomHistoryKey(),
                nextManagerPrice, HireNewManager
            );
        }
        /// <summary>
        /// Метод найма менеджера.
        /// </summary>
        /// <param name="dialog">диалог покупки менеджера</param> 
        /// <param name="managerViewType">стиль менеджера</param> 
        /// <param name="nameKey">ключ имени</param> 
        /// <param name="historyKey">ключ биографии</param> 
        /// <param name="price">стоимость услуг</param> 
        private void HireNewManager(HireManagerDialog dialog, ManagerViewType managerViewType, String nameKey, String historyKey, double price)
        {
            // Money is checked against the price the hire dialog passes back.
            if (PlayerState.GetMoneyCount() >= price)
            {
                Context.SoundPlayer.PlaySound("buy", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);

                PlayerState.AppendMoneyCount(-price, 0f);
                // Saved with the location's manager count by BuyManager.
                _location.TotalExpenses += price;
                // The new manager is bought for the location, but it is assigned here only when
                // the workplace has none; otherwise it just joins the free managers.
                Manager newManager = GameBalance.BuyManager(_location, managerViewType, nameKey, historyKey);
                if (_manager == null)
                {
                    // Persists the assignment before the workers receive the manager and the
                    // change is broadcast.
                    _workplace.ManagerId = newManager.Id;
                    MafiaContext.DataHelper.Set(_workplace);
                    SetManager(newManager, false);
                    Messenger.Broadcast(MessageKeys.MANAGER_CHANGED, null);
                }

                // After hiring, the managers list is opened or, if already open, refreshed to show
                // the new manager.
                dialog.Hide();

                if (_managersListDialog == null)
                {
                    ShowManagersListDialog();
                }
                else
                {
                    _managersListDialog.UpdateData();
                }
            }
            else
            {
                // Same no-money path as a failed upgrade purchase.
                MafiaDialogsContainer dialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
                dialogsContainer.ShowNoMoneyDialog("no_money_title", "no_money_message",
                                                   delegate { dialogsContainer.ShowPremShopDialog(0.32f); });
            }
        }
        /// <summary>
        /// Метод создания диалога о найме нового менеджера.
        /// </summary>
        /// <param name="dialog">диалог списка менеджеров</param> 
        /// <param name="workplace">предприятие</param> 
        public void OnHireNewManagerClicked(ManagersListDialog dialog, Workplace workplace)
        {
            // Called from the managers list dialog; it opens the hire dialog over it.
            ShowHireNewManagerDialog();
        }
        /// <summary>
        /// Метод снятия менеджера с предприятия.
        /// </summary>
        /// <param name="dialog">диалог списка менеджеров</param> 
        /// <param name="workplace">предприятие</param> 
        /// <param name="manager">менеджер</param> 
        public void OnUnassignManagerClicked(ManagersListDialog dialog, Workplace workplace, Manager manager)
        {
            // A ManagerId of 0 marks the workplace as unmanaged; with a null manager nothing
            // changes, but the list is still refreshed.
            if (manager != null)
            {
                _workplace.ManagerId = 0;
                MafiaContext.DataHelper.Set(_workplace);

                // Passing null clears the manager on every worker without starting any moves.
                SetManager(null);

                Messenger.Broadcast(MessageKeys.MANAGER_CHANGED, null);
            }

            dialog.UpdateData();
        }
        /// <summary>
        /// Метод назначения менеджера.
        /// </summary>
        /// <param name="dialog">диалог списка менеджеров</param> 
        /// <param name="workplace">предприятие</param> 
        /// <param name="manager">менеджер</param> 
        public void OnAssignManagerClicked(ManagersListDialog dialog, Workplace workplace, Manager manager)
        {
            // Any current manager is removed and persisted first, so the workplace is never saved
            // with two assignments in between.
            if (_manager != null)
            {
                _workplace.ManagerId = 0;
                MafiaContext.DataHelper.Set(_workplace);
                SetManager(null, false);
            }

            if (manager != null)
            {
                _workplace.ManagerId = manager.Id;
                MafiaContext.DataHelper.Set(_workplace);
                SetManager(manager, false);
            }

            // Broadcast and refresh happen even when both the old and the new manager are null.
            Messenger.Broadcast(MessageKeys.MANAGER_CHANGED, null);

            dialog.UpdateData();
        }
        /// <summary>
        /// Метод выставлния менеджера на продажу.
        /// </summary>
        /// <param name="dialog">диалог списка менеджеров</param> 
        /// <param name="workplace">предприятие</param> 
        /// <param name="manager">менеджер</param> 
        public void OnSellManagerClicked(ManagersListDialog dialog, Workplace workplace, Manager manager)
        {
            // The offer is half the manager's price from GameBalance, so a manager priced at 1000
            // sells for 500; SellManager completes the sale.
            _dialogsContainer.ShowSellManagerDialog(
                _managerView.ManagersViewSetup,
                manager, GameBalance.GetManagerPrice(_locationData, manager) * 0.5,
                SellManager
            );

            // The list refreshes as soon as the sell dialog opens; SellManager refreshes it again
            // after the sale.
            dialog.UpdateData();
        }
        /// <summary>
        /// Метод продажи менеджера.
        /// </summary>
        /// <param name="dialog">Диалог продажи менеджера</param> 
        /// <param name="manager">Менеджер</param> 
        /// <param name="price">Стоимость продажи</param> 
        private void SellManager(SellManagerDialog dialog, Manager manager, double price)
        {
            // A null manager leaves everything unchanged, and the dialog stays open.
            if (manager != null)
            {
                // Casting both sides to object forces a reference comparison, skipping any
                // overloaded equality operator, so only this exact assigned instance is
                // unassigned.
                if ((object)_manager == (object)manager)
                {
                    _workplace.ManagerId = 0;
                    MafiaContext.DataHelper.Set(_workplace);
                    SetManager(null);
                }

                // The player is credited before the manager's record is deleted from storage.
                PlayerState.AppendMoneyCount(price, 0f);
                MafiaContext.DataHelper.Delete(manager);

                dialog.Hide();
                if (_managersListDialog != null)
                {
                    _managersListDialog.UpdateData();
                }
            }
        }

        /// <summary>
        /// Read-only access to the state stored by Setup and SetManager.
        /// </summary>
        public WorkplaceSetup WorkplaceSetup => _workplaceSetup;
        public Workplace Workplace => _workplace;
        public Manager Manager => _manager;
        public UpgradeWorkplaceView UpgradeView => _upgradeView;
    }
}
