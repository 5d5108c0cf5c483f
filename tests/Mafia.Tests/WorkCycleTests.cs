/*
 * Runs a location's work cycle in real game time. A robber fills his floor's bag, the collector
 * moves that money to the collecting bag, and the delivery man turns it into player money and the
 * location's TotalIncomes. Taps or managers start each step. The constructor subscribes to the
 * three bag-dropped messages, recording them in _messages, and Dispose removes the same delegates;
 * xUnit builds a fresh instance for each test. City builds the setup through GameBalance on a
 * first instance and restarts so the scene loads it. Tests then wait in game seconds and compare
 * stored bags, money, HUD text and timings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.Model.Workplaces;
using Mafia.App.Gameplay.Model.Workplaces.Managers;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.App.PremShop;
using Mafia.Library;
using UnityEngine;
using UnityEngine.SceneManagement;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Mafia.Tests
{
    /// J14–J16, J27, J28: a location's work cycle, by taps and by managers, the HUD and the stats dialog.
    [Collection("engine")]
    public class WorkCycleTests : IDisposable
    {
        private const string Robber = "Robbery(Clone)/Robber(Clone)", Collector = "Collecting/Collector(Clone)", DeliveryMan = "Delivering/DeliveryMan(Clone)";
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Listed in the order one full cycle drops its bags; the Equal on _messages depends on it.
        /// </summary>
        private readonly string[] _keys = { "MessageKeys_robber_bag_dropped", "MessageKeys_collector_bag_dropped", "MessageKeys_delivery_man_bag_dropped" };
        /// <summary>
        /// Keeps each delegate by key so Dispose removes exactly the one that was added.
        /// </summary>
        private readonly Dictionary<string, Action> _listeners = new Dictionary<string, Action>();

        public WorkCycleTests()
        {
            // The assignment returns the delegate, so the same instance is both stored and
            // subscribed.
            foreach (var key in _keys) Messenger.AddListener(key, _listeners[key] = () => _messages.Add(key));
        }

        public void Dispose()
        {
            foreach (var key in _keys) Messenger.RemoveListener(key, _listeners[key]);
        }

        private static MafiaDataHelper Data => MafiaContext.DataHelper;

        /// The City after a first start (its comics seen), with one robbery floor bought, and managers if asked, then
        /// the further floors asked for, without managers; started again.
        private static Game City(bool managers, int floors = 1)
        {
            var first = new Game().Started();
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            var location = UnityEngine.Object.FindObjectOfType<LocationController>();
            // Floor 1 is bought before the managers so StoreManagers covers it; floors bought
            // after that get no manager.
            GameBalance.BuyRobbery(location.LocationData, 1, location.WorkplacesViewSetup, 1);
            if (managers) StoreManagers(LocationType.City);
            for (int number = 2; number <= floors; number++)
                GameBalance.BuyRobbery(location.LocationData, number, location.WorkplacesViewSetup, number);
            return first.Restart();
        }

        private static void StoreManagers(LocationType type)
        {
            var location = LocationUtils.GetLocation(type);
            // Each robbery floor, plus the collecting and delivering workplaces, gets its own
            // newly bought manager and is stored with its id.
            var workplaces = Data.GetRobberyWorkplaces(type).Cast<Workplace>().Append(Data.GetCollectingWorkplace(type)).Append(Data.GetDeliveringWorkplace(type));
            foreach (var workplace in workplaces)
            {
                workplace.ManagerId = GameBalance.BuyManager(location, ManagerViewType.Manger1, "manager_name_1", "manager_history_1").Id;
                Data.Set(workplace);
            }
        }

        /// <summary>
        /// The first robbery floor's capacity, which the tests take as the money one robbery puts
        /// in the bag.
        /// </summary>
        private static double Capacity => UnityEngine.Object.FindObjectOfType<LocationController>().FirstRobbery.Workplace.Capacity;

        /// <summary>
        /// A dump line is the path, two spaces, then the text in quotes. This returns the text
        /// without its quotes, and First throws if the path has no line.
        /// </summary>
        private static string Shown(Game game, string path) =>
            game.Screen.Split('\n').First(line => line.StartsWith(path + "  ")).Substring(path.Length + 2).Trim('"');

        /// Taps the robber (twice, as an impatient player would), the collector, and the delivery man, each after the step before has ended.
        private static void TapCycle(Game game)
        {
            game.Click(Robber);
            game.Click(Robber);
            // The waits of 12, 8 and 8 seconds are meant to cover each walk, so the next tap finds
            // the bag filled.
            game.Wait(12);
            game.Click(Collector);
            game.Wait(8);
            game.Click(DeliveryMan);
            game.Wait(8);
        }

        [Fact]
        public void TapsCarryTheLootToTheMoneyCounterAndItSurvivesARestart()
        {
            using var game = City(false);
            double capacity = Capacity;
            Assert.True(capacity > 0);
            Assert.Equal("5", Shown(game, "Canvas/Interface/moneyText"));
            Assert.Equal("0/s", Shown(game, "Canvas/Interface/incomeText"));

            game.Click(DeliveryMan);    // nothing collected yet: he walks for nothing
            game.Wait(8);
            Assert.Equal(5, PlayerState.GetMoneyCount());

            game.Click(Robber);
            game.Click(Robber);         // a second tap while he is out does not send him twice
            game.Wait(12);
            // One robbery fills the bag to exactly capacity, and only the robber's drop has been
            // signaled.
            Assert.Equal(capacity, Data.GetRobberyWorkplace(LocationType.City, 1).BagMoney);
            Assert.Equal(new[] { _keys[0] }, _messages);
            game.Click(Collector);
            game.Wait(8);
            // The collector takes the whole bag, emptying the robbery floor.
            Assert.Equal(0, Data.GetRobberyWorkplace(LocationType.City, 1).BagMoney);
            Assert.Equal(capacity, Data.GetCollectingWorkplace(LocationType.City).BagMoney);
            game.Click(DeliveryMan);
            game.Wait(8);
            Assert.Equal(_keys, _messages);
            Assert.Equal(0, Data.GetCollectingWorkplace(LocationType.City).BagMoney);
            // The delivery adds capacity to the starting 5 and counts the same amount as income.
            Assert.Equal(5 + capacity, PlayerState.GetMoneyCount());
            Assert.Equal(capacity, LocationUtils.GetLocation(LocationType.City).TotalIncomes);
            Assert.Equal(LargeNumber.ToString(5 + capacity), Shown(game, "Canvas/Interface/moneyText"));

            TapCycle(game);
            using var again = game.Restart();
            // Two cycles' money and income are read back after the restart.
            Assert.Equal(5 + 2 * capacity, PlayerState.GetMoneyCount());
            Assert.Equal(2 * capacity, LocationUtils.GetLocation(LocationType.City).TotalIncomes);
            Assert.Equal(LargeNumber.ToString(5 + 2 * capacity), Shown(again, "Canvas/Interface/moneyText"));
        }

        /// Two floors, the first one's robber managed: the collector walks down to it and back, again and again.
        [Fact]
        public void ManagersRunTheCycleWithNoTap()
        {
            // Two floors: managers on floor 1 and on the collecting and delivering workplaces,
            // none on floor 2.
            using var game = City(true, 2);
            double capacity = Capacity;
            Assert.NotEqual("0/s", Shown(game, "Canvas/Interface/incomeText"));
            // The checks take at least two capacities in the first 40 s, and again in the next 60
            // s, as the lower bound.
            game.Wait(40);
            Assert.True(PlayerState.GetMoneyCount() >= 5 + 2 * capacity, "money " + PlayerState.GetMoneyCount());
            double money = PlayerState.GetMoneyCount();
            game.Wait(60);
            Assert.True(PlayerState.GetMoneyCount() >= money + 2 * capacity, "money " + PlayerState.GetMoneyCount());
            // TotalIncomes must equal every coin gained since the starting 5, to 6 decimals.
            Assert.Equal(PlayerState.GetMoneyCount() - 5, LocationUtils.GetLocation(LocationType.City).TotalIncomes, 6);
            Assert.Contains(_keys[2], _messages);
            // A count above one would mean tweens from earlier trips left running on the
            // collector.
            Assert.Single(DG.Tweening.DOTween.TweensByTarget(Player.Find(Collector).transform)); // the last trip's path alone
            // The workers go on, so the counter may be mid-count: it has left the start, though.
            Assert.NotEqual("5", Shown(game, "Canvas/Interface/moneyText"));
        }

        /// A robbery floor's manager keeps its robber going, but the bags stay where they are while the
        /// collector has none.
        [Fact]
        public void WithoutTheirOwnManagerTheNextWorkersWait()
        {
            using var first = new Game().Started();
            ComicsUtils.SetComicsShown(ComicsType.PRE_START_1, true);
            var location = UnityEngine.Object.FindObjectOfType<LocationController>();
            // Built inline rather than through City, so only the robbery floor has a manager.
            var robbery = GameBalance.BuyRobbery(location.LocationData, 1, location.WorkplacesViewSetup, 1);
            robbery.ManagerId = GameBalance.BuyManager(location.Location, ManagerViewType.Manger1, "manager_name_1", "manager_history_1").Id;
            Data.Set(robbery);
            using var game = first.Restart();
            // After 30 s the robber has gone on past two capacities, while nothing has reached the
            // collecting bag or the player.
            game.Wait(30);
            Assert.True(Data.GetRobberyWorkplace(LocationType.City, 1).BagMoney >= 2 * Capacity);
            Assert.Equal(0, Data.GetCollectingWorkplace(LocationType.City).BagMoney);
            Assert.Equal(5, PlayerState.GetMoneyCount());
        }

        /// A x2 speed bonus halves the delivery man's trip once; a robbery-speed manager of 0.5 halves the robbery wait.
        [Fact]
        public void TheBonusAndTheManagerSetTheWorkersPace()
        {
            using var first = City(false);
            // Picks from the bonus setup the workplace bonus with speed ratio 2 and capacity ratio
            // 1, started now. First throws if the setup has no such bonus.
            var bonus = new Bonus(Resources.Load<BonusesSetup>("Data/BonusesSetup").BonusesData
                .First(b => b.PlaceType == BonusPlaceType.Workplace && b.SpeedRatio == 2 && b.CapacityRatio == 1)) { StartTime = DateTime.UtcNow.Ticks };
            Data.Set(bonus);
            var delivering = Data.GetDeliveringWorkplace(LocationType.City);
            delivering.BonusId = bonus.Id;
            Data.Set(delivering);
            var collecting = Data.GetCollectingWorkplace(LocationType.City);
            // The 10 in the collecting bag gives the delivery man a load, so his arrival shows as
            // a change in money.
            collecting.BagMoney = 10;
            Data.Set(collecting);
            var manager = GameBalance.BuyManager(LocationUtils.GetLocation(LocationType.City), ManagerViewType.Manger1, "manager_name_1", "manager_history_1");
            // A RobberySpeed bonus of 0.5 on the robbery floor's manager.
            manager.BonusType = ManagerBonusType.RobberySpeed;
            manager.BonusValue = 0.5f;
            Data.Set(manager);
            var robbery = Data.GetRobberyWorkplace(LocationType.City, 1);
            robbery.ManagerId = manager.Id;
            Data.Set(robbery);

            using var game = first.Restart();
            var drops = new List<float>();
            float time = 0;
            // Steps one frame and adds its duration, so time is the game time since this point, to
            // frame precision.
            void Frame() { game.Wait(Player.FrameDuration); time += Player.FrameDuration; }
            Action dropped = () => drops.Add(time);
            Messenger.AddListener(_keys[0], dropped);
            game.Click(DeliveryMan);
            // Steps until money changes, that is, until the delivery arrives.
            for (double money = PlayerState.GetMoneyCount(); PlayerState.GetMoneyCount() == money;) Frame();
            Assert.InRange(time, 2.2f, 2.7f); // 5 s without the bonus
            while (drops.Count < 3) Frame();
            Messenger.RemoveListener(_keys[0], dropped);
            Assert.InRange(drops[2] - drops[1], 7.4f, 8.4f); // 9.4 s without the manager's bonus
        }

        /// The delivery man takes the bag's last money 0.1 s before the collector drops his load: the bag stays shown.
        [Fact]
        public void ABagRefilledRightAfterItWasEmptiedStaysShown()
        {
            using var first = City(false);
            var collecting = Data.GetCollectingWorkplace(LocationType.City);
            // Both bags hold 10, so the collector has a load to drop and the delivery man has
            // money to take.
            collecting.BagMoney = 10;
            Data.Set(collecting);
            var robbery = Data.GetRobberyWorkplace(LocationType.City, 1);
            robbery.BagMoney = 10;
            Data.Set(robbery);
            using var game = first.Restart();
            var bag = Player.Find("Collecting/bag");
            game.Click(Collector);      // he drops his load 5.8 s later
            // 3.7 + 1.9 = 5.6 s, just before the collector's drop at 5.8 s.
            game.Wait(3.7f);
            game.Click(DeliveryMan);    // he takes the bag's 10 1.9 s later, just before that drop
            game.Wait(3);
            // After the drop, the bag holds the collector's 10 and must still be visible.
            Assert.Equal(10, Data.GetCollectingWorkplace(LocationType.City).BagMoney);
            Assert.True(bag.activeInHierarchy);
        }

        [Fact]
        public void TheX2ActiveIncomeCreditsEachDeliveryTwice()
        {
            using var game = City(false);
            // The flag makes the purchase succeed without billing. It is reset in finally so later
            // tests see the default.
            Billing.TestPurchasesPaid = true;
            try
            {
                // The callback fails the test on any error the purchase reports.
                MafiaContext.PremPurchaseHelper.MakePurchase("x2_active_income", error => Assert.Null(error));
                game.Wait(1);
            }
            finally { Billing.TestPurchasesPaid = false; }
            // The purchase opens a prize dialog, which has to be collected before tapping.
            game.Click("Canvas/DialogsParent/dialog_get_prize(Clone)/collectButton");
            game.Wait(3);
            Assert.True(PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME));
            double before = PlayerState.GetMoneyCount();
            TapCycle(game);
            // One cycle pays the player twice the capacity, while TotalIncomes counts it once.
            Assert.Equal(before + 2 * Capacity, PlayerState.GetMoneyCount());
            Assert.Equal(Capacity, LocationUtils.GetLocation(LocationType.City).TotalIncomes);
        }

        /// The HUD counters follow the money and diamonds after the delay each change names; a negative delay
        /// leaves the counter to whoever shows the change later.
        [Fact]
        public void TheHudFollowsMoneyAndDiamondsAfterTheirDelay()
        {
            using var game = City(false);
            // Money +100 shows after 2 s and diamonds +3 after 1 s, so at 0.5 s neither counter
            // has moved.
            PlayerState.AppendMoneyCount(100, 2f);
            PlayerState.AppendDiamondsCount(3, 1f);
            game.Wait(0.5f);
            Assert.Equal("5", Shown(game, "Canvas/Interface/moneyText"));
            Assert.Equal("0", Shown(game, "Canvas/Interface/diamondsText"));
            // After 3.5 s in total, both delays have passed.
            game.Wait(3);
            Assert.Equal("105", Shown(game, "Canvas/Interface/moneyText"));
            Assert.Equal("3", Shown(game, "Canvas/Interface/diamondsText"));
            // The -1 delay stores the 50 at once but leaves the counter at 105.
            PlayerState.AppendMoneyCount(50, -1f);
            game.Wait(3);
            Assert.Equal(155, PlayerState.GetMoneyCount());
            Assert.Equal("105", Shown(game, "Canvas/Interface/moneyText"));
        }

        [Fact]
        public void TheStatsDialogShowsEachWorkplaceAndTheMoneySpentHere()
        {
            using var game = City(true);
            game.Click("Canvas/Interface/statsButton");
            const string list = "Canvas/DialogsParent/dialog_stats(Clone)/listView/";
            var robbery = Data.GetRobberyWorkplace(LocationType.City, 1);
            Assert.Equal("Level 1", Shown(game, list + "RobberyStatsView5(Clone)/workplaceLevel"));
            Assert.Equal("x1", Shown(game, list + "RobberyStatsView5(Clone)/workersCount"));
            Assert.Equal("Tony", Shown(game, list + "CollectingStatsView3(Clone)/managerNameText"));
            // Expected income comes from the robbery setup, the workplace and its manager,
            // formatted the way the row shows it.
            var income = IncomeUtils.GetActiveIncomePerSecond(UnityEngine.Object.FindObjectOfType<LocationController>().LocationData.RobberySetup, robbery, Data.GetManager(robbery));
            Assert.True(income > 0);
            Assert.Equal("Income: " + LargeNumber.ToString(income) + "/s", Shown(game, list + "RobberyStatsView5(Clone)/incomeText"));
            Assert.Equal("Delivery", Shown(game, list + "StatsTitleView0(Clone)/titleText"));
            Assert.NotNull(Shown(game, list + "DeliveringStatsView1(Clone)/workerCapacityText"));
            // The floor and managers bought through GameBalance before the restart count as no
            // expenses.
            Assert.Equal("0", Shown(game, "Canvas/DialogsParent/dialog_stats(Clone)/expensesValueText"));
            game.Click("Canvas/DialogsParent/dialog_stats(Clone)/closeButton");
            game.Wait(1);

            // The money spent here on a floor, an upgrade and a manager is this location's expenses.
            PlayerState.AppendMoneyCount(1e6);
            // Subtracting TotalIncomes removes the managers' deliveries made during the purchases,
            // so the drop in Balance is only money spent.
            double Balance() => PlayerState.GetMoneyCount() - LocationUtils.GetLocation(LocationType.City).TotalIncomes; // less the deliveries meanwhile
            double money = Balance();
            WorkplacePurchaseTests.Swipe(game, "moneyPriceText");
            game.Click("Canvas/DialogsParent/dialog_buy_workplace(Clone)/buyButton");
            game.Click("Canvas/DialogsParent/dialog_daily_prizes(Clone)/closeButton");
            game.Wait(1);
            game.Click("Robbery(Clone)/upgradeView");
            game.Click("Canvas/DialogsParent/dialog_buy_upgrades(Clone)/positiveButton");
            game.Click("Robbery(Clone)#2/managerView/button");
            game.Click("Canvas/DialogsParent/dialog_hire_manager(Clone)/hireButton");
            game.Wait(3);
            double spent = money - Balance();
            // The hired manager must exist, and spending over 300 shows that all three purchases
            // went through.
            Assert.True(Data.GetManager(Data.GetRobberyWorkplace(LocationType.City, 2)) != null && spent > 300);
            using var again = game.Restart();
            again.Click("Canvas/Interface/statsButton");
            // The expenses survive the restart and are charged to the City only; the Village stays
            // at 0.
            Assert.Equal(LargeNumber.ToString(spent), Shown(again, "Canvas/DialogsParent/dialog_stats(Clone)/expensesValueText"));
            Assert.Equal(spent, LocationUtils.GetLocation(LocationType.City).TotalExpenses);
            Assert.Equal(0, LocationUtils.GetLocation(LocationType.Village).TotalExpenses);
        }

        /// Another location (the Village), once bought, starts with its floors, and its managers run the cycle.
        [Theory]
        [InlineData(LocationType.Village, "VillageScene", ComicsType.VILLAGE_GET_1)]
        public void TheOtherLocationsRunTheirCycle(LocationType type, string scene, ComicsType comics)
        {
            using var game = new Game().Started();
            ComicsUtils.SetComicsShown(comics, true);
            var city = UnityEngine.Object.FindObjectOfType<LocationController>();
            var data = MafiaContext.IncomeHelper.LocationDataContainer.Get(type);
            // Buys the location, sets up its workplaces from the City's view setup, and adds floor
            // 1 before its managers are stored.
            LocationUtils.BuyLocation(data);
            GameBalance.InitializeIfNeed(data, city.WorkplacesViewSetup);
            GameBalance.BuyRobbery(data, 1, city.WorkplacesViewSetup, 1);
            StoreManagers(type);
            // The scene is loaded directly, without going through the map.
            SceneManager.LoadScene(scene);
            game.Wait(1);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            double before = PlayerState.GetMoneyCount();
            game.Wait(40);
            // Capacity here reads the first robbery floor of the loaded scene's
            // LocationController.
            Assert.True(PlayerState.GetMoneyCount() >= before + 2 * Capacity, "money " + PlayerState.GetMoneyCount());
            // All money gained since the scene loaded is credited to this location's TotalIncomes.
            Assert.Equal(PlayerState.GetMoneyCount() - before, LocationUtils.GetLocation(type).TotalIncomes, 6);
        }
    }
}
