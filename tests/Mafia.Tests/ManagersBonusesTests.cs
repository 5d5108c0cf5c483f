/*
 * Plays managers and bonuses through the real UI from a first start. Each test taps objects by
 * their hierarchy path and checks the text dump in Screen, where a path is followed by two spaces
 * and its quoted text. It reads stored state through MafiaContext.DataHelper and PlayerState, then
 * restarts to see what persists. Restart returns a game that reloads that stored state, so the
 * helper is fetched again after it. The "engine" collection keeps these tests from running in
 * parallel with the others in it, since they all share the static game state.
 */
using System;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.View.Workplaces;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Mafia.Tests
{
    /// J20–J23 (managers) and J24, J25, J31, J32 (bonuses), played from the start.
    [Collection("engine")]
    public class ManagersBonusesTests
    {
        /// <summary>
        /// Path prefix of the managers list dialog; the list's buttons and cards are reached by
        /// appending their names, as the shop and bonuses prefixes below are used.
        /// </summary>
        private const string List = "Canvas/DialogsParent/dialog_managers_list(Clone)/";
        private const string Hire = "Canvas/DialogsParent/dialog_hire_manager(Clone)/hireButton";
        private const string Shop = "Canvas/DialogsParent/dialog_shop(Clone)/listView/";
        private const string Bonuses = "Canvas/DialogsParent/dialog_bonuses(Clone)/listView/";

        /// <summary>
        /// Every test here begins past the language dialog that a fresh start opens, so it is
        /// closed before the game is handed back.
        /// </summary>
        private static Game Start()
        {
            var game = new Game().Started();
            game.Click("Canvas/dialog_language_settings(Clone)/closeButton");
            return game;
        }

        [Fact]
        public void TwoManagersAreHiredOneSwappedOneSoldAndTheyStay()
        {
            using var game = Start();
            var dh = MafiaContext.DataHelper;
            // With no free managers the workplace's button opens the hire dialog; the start holds
            // 5 money, below the first price of 6, so the hire is refused and nothing is bought.
            game.Click("Delivering/managerView/button");
            game.Click(Hire);
            Assert.Contains("dialog_no_money(Clone)/txtTitle  \"Not enough money\"", game.Screen);
            Assert.Equal(5, PlayerState.GetMoneyCount());
            Assert.Empty(dh.GetFreeManagers(LocationType.City));

            // 5 + 95 = 100; the three hires then cost 6, 30 and 60, leaving 94, 64 and 4.
            PlayerState.AppendMoneyCount(95);
            game.Click(Hire);                                   // the 1st manager: 3 × 2
            Assert.Equal(94, PlayerState.GetMoneyCount());
            long first = dh.GetDeliveringWorkplace(LocationType.City).ManagerId;
            Assert.True(first > 0);
            // After a hire the list shows the next price, 30.
            Assert.Contains(List + "hireManagerPrice  \"30\"", game.Screen);
            game.Click(List + "closeButton");
            game.Wait(1);
            game.Click("Collecting/managerView/button");         // none free: the hire dialog
            game.Click(Hire);                                   // the 2nd: 3 × 10
            long second = dh.GetCollectingWorkplace(LocationType.City).ManagerId;
            Assert.Equal(64, PlayerState.GetMoneyCount());
            // Hiring from the list while Collecting already has a manager leaves the new one
            // unassigned, so exactly one free manager is found.
            game.Click(List + "hireManagerButton");
            game.Click(Hire);                                   // the 3rd (3 × 20) stays free
            Assert.Equal(4, PlayerState.GetMoneyCount());
            long third = dh.GetFreeManagers(LocationType.City).Single().Id;

            // Assigning the only free card to Collecting puts it in place and frees the manager it
            // replaces.
            game.Click(List + "listView/manager(Clone)/assignButton");   // the swap
            Assert.Equal(third, dh.GetCollectingWorkplace(LocationType.City).ManagerId);
            Assert.Equal(second, dh.GetFreeManagers(LocationType.City).Single().Id);
            // The free card is now the second manager, whose sell price reads 15, so 4 + 15 = 19.
            game.Click(List + "listView/manager(Clone)/sellButton");
            Assert.Contains("dialog_sell_manager(Clone)/priceText  \"15\"", game.Screen);
            game.Click("Canvas/DialogsParent/dialog_sell_manager(Clone)/sellButton");
            Assert.Equal(19, PlayerState.GetMoneyCount());
            Assert.Empty(dh.GetFreeManagers(LocationType.City));
            // The stored purchase count reads 3 here, after three hires and one sale.
            Assert.Equal(2, dh.GetLocation(LocationType.City).ManagerPurchasesCount - 1);

            using var again = game.Restart();
            dh = MafiaContext.DataHelper;
            Assert.Equal(19, PlayerState.GetMoneyCount());
            Assert.Equal(first, Player.Find("Delivering").GetComponent<WorkplaceController>().Manager.Id);
            Assert.Equal(third, Player.Find("Collecting").GetComponent<WorkplaceController>().Manager.Id);
            // A Collecting built only to carry the sold id finds no manager: the sale removed it
            // from storage, not just from its workplace.
            Assert.Null(dh.GetManager(new Mafia.App.Gameplay.Model.Workplaces.Collecting { ManagerId = (int)second }));
            again.Click("Delivering/managerView/button");
            // Unassigning in the restarted game clears the workplace's id to 0 and lists the first
            // manager as free again.
            again.Click(List + "assignedManagerView/viewParent/unassignButton");
            Assert.Equal(0, dh.GetDeliveringWorkplace(LocationType.City).ManagerId);
            Assert.Equal(first, dh.GetFreeManagers(LocationType.City).Single().Id);
            Assert.DoesNotContain("assignedManagerView/", again.Screen); // the card shows no manager
        }

        [Fact]
        public void BoughtBonusesAreAppliedCountDownAndExpire()
        {
            using var game = Start();
            var dh = MafiaContext.DataHelper;
            // From 100 diamonds, 10 for the single workplace x2 and 50 for the set leave 40, and
            // the 1 + 5 bonuses make 6 available.
            PlayerState.AppendDiamondsCount(100);
            game.Click("Canvas/Interface/shopButton");
            game.Click(Shop + "bonuses(Clone)#2/cell0/buyButton");   // a workplace x2 for 10
            game.Click(Shop + "sets(Clone)/cell0/buyButton");        // 2 + 2 + 1 bonuses for 50
            Assert.Equal(40, PlayerState.GetDiamondsCount());
            Assert.Equal(6, dh.GetAvailableBonuses().Count);
            // A refused purchase spends nothing, and the no-money dialog's positive button leads
            // on to the premium shop.
            game.Click(Shop + "sets(Clone)/cell1/buyButton");        // 150: too dear
            Assert.Equal(40, PlayerState.GetDiamondsCount());
            game.Click("Canvas/DialogsParent/dialog_no_money(Clone)/positiveButton");
            Assert.NotNull(Player.Find("Canvas/DialogsParent/dialog_prem_shop(Clone)"));
            game.Click("Canvas/DialogsParent/dialog_prem_shop(Clone)/closeButton");
            game.Click("Canvas/DialogsParent/dialog_shop(Clone)/closeButton");
            game.Wait(1);

            // Strongest first: workplace x3 (1), workplace x2 (3x), location x2 (2x).
            game.Click("Canvas/Interface/bonusesButton");
            // Entry #2 is the workplace x2 kind, counting the single one and the two from the set.
            Assert.Contains(Bonuses + "bonus(Clone)#2/countText  \"3x\"", game.Screen);
            game.Click(Bonuses + "bonus(Clone)#2/useButton");
            // Once a bonus is chosen, a tap on anything but a workplace's apply button drops the
            // choice, so that button is gone and the bonus has to be chosen again.
            game.Click("Collecting/Collector(Clone)");                // a tap elsewhere cancels
            Assert.Null(Player.Find("Delivering/bonusView/applyButton"));
            game.Click("Canvas/Interface/bonusesButton");
            game.Click(Bonuses + "bonus(Clone)#2/useButton");
            game.Click("Delivering/bonusView/applyButton");
            var delivering = dh.GetDeliveringWorkplace(LocationType.City);
            var workplaceBonus = dh.GetBonus(delivering);
            // Applied, the bonus has started, the card shows its ratio and a 30-minute timer (a
            // few seconds less if time has passed), and the delivery man's animations run twice as
            // fast.
            Assert.True(workplaceBonus.StartTime > 0);
            Assert.Contains("Delivering/bonusView/ratioText  \"x2\"", game.Screen);
            Assert.Matches("Delivering/bonusView/timer  \"00:(30:00|29:5\\d)\"", game.Screen);
            Assert.Contains(Player.Find("Delivering/DeliveryMan(Clone)").GetComponentsInChildren<SkeletonAnimation>(), s => s.timeScale == 2);

            // Counts bonus_used broadcasts: the declined pass of the loop sends none, so only the
            // confirmed one should add to it.
            int used = 0;
            Action<Mafia.Library.Bundle> counted = b => used++;
            Mafia.Library.Messenger.AddListener("MessageKeys_bonus_used", counted);
            foreach (var answer in new[] { "negativeButton", "positiveButton" })   // declined, then confirmed
            {
                game.Click("Canvas/Interface/bonusesButton");
                game.Click(Bonuses + "bonus(Clone)#2/useButton");    // of the ties, the first stored now is a location one
                game.Click("Location/bonusView/applyButton");         // a running one: confirm first
                // Until the dialog is answered, the location has no bonus.
                Assert.Equal(0, dh.GetLocation(LocationType.City).BonusId);
                game.Click("Canvas/DialogsParent/CommonDialog(Clone)/" + answer);
            }
            Mafia.Library.Messenger.RemoveListener("MessageKeys_bonus_used", counted);
            Assert.Equal(1, used);
            // After the confirmation the location bonus runs, and the Delivering bonus comes off
            // its workplace and back into the available list with between 1 and its full duration
            // left, so it is paused rather than lost.
            var locationBonus = dh.GetBonus(dh.GetLocation(LocationType.City));
            Assert.True(locationBonus.StartTime > 0);
            Assert.Equal(0, dh.GetDeliveringWorkplace(LocationType.City).BonusId);
            var paused = dh.GetAvailableBonuses().Single(b => b.Id == workplaceBonus.Id);
            Assert.InRange(paused.Duration, 1, workplaceBonus.Duration);
            Assert.Contains("Location/bonusView/timer", game.Screen);

            locationBonus.StartTime = DateTime.UtcNow.AddHours(-1).Ticks;   // 30 minutes, an hour ago
            // Set writes the moved start time back; without it the restart would load the bonus as
            // still running.
            dh.Set(locationBonus);
            using var again = game.Restart();
            dh = MafiaContext.DataHelper;
            // At the restart the expired bonus is cleared from the location and removed from both
            // the available list and storage.
            Assert.Equal(0, dh.GetLocation(LocationType.City).BonusId);
            Assert.DoesNotContain(dh.GetAvailableBonuses(), b => b.Id == locationBonus.Id);
            Assert.Null(dh.GetBonus(new Location { BonusId = (int)locationBonus.Id }));
            Assert.DoesNotContain("Location/bonusView/timer", again.Screen);
        }

        /// With two floors the collector is still one workplace to the bonuses: its bonus, loaded at the start, is
        /// replaced, and the new one expires at the next start, with no fault.
        [Fact]
        public void ACollectingBonusAmongSeveralFloorsIsReplacedThenExpires()
        {
            using var first = Start();
            var location = UnityEngine.Object.FindObjectOfType<LocationController>();
            // Buys robbery floors 1 and 2 directly through GameBalance, skipping the UI, so the
            // City has several floors.
            for (int number = 1; number <= 2; number++) GameBalance.BuyRobbery(location.LocationData, number, location.WorkplacesViewSetup, number);
            // 20 diamonds pay for two workplace x2 bonuses at 10 each.
            PlayerState.AppendDiamondsCount(20);
            first.Click("Canvas/Interface/shopButton");
            first.Click(Shop + "bonuses(Clone)#2/cell0/buyButton");  // two workplace x2
            first.Click(Shop + "bonuses(Clone)#2/cell0/buyButton");
            var dh = MafiaContext.DataHelper;
            // The first bought bonus is started now and attached to Collecting in storage, so the
            // next start loads it as running.
            var running = dh.GetAvailableBonuses().First();
            running.StartTime = DateTime.UtcNow.Ticks;
            dh.Set(running);
            var collecting = dh.GetCollectingWorkplace(LocationType.City);
            collecting.BonusId = (int)running.Id;
            dh.Set(collecting);
            // Taken before both restarts and asserted empty at the end, so an exception during
            // either start fails the test.
            var errors = Game.Exceptions();

            using var game = first.Restart();
            dh = MafiaContext.DataHelper;
            game.Click("Canvas/Interface/bonusesButton");
            // Applying the other bonus to Collecting asks to replace the running one, and the
            // positive button confirms it.
            game.Click(Bonuses + "bonus(Clone)/useButton");
            game.Click("Collecting/bonusView/applyButton");
            game.Click("Canvas/DialogsParent/CommonDialog(Clone)/positiveButton");
            var replacing = dh.GetBonus(dh.GetCollectingWorkplace(LocationType.City));
            Assert.NotEqual(running.Id, replacing.Id);
            replacing.StartTime = DateTime.UtcNow.AddHours(-1).Ticks;
            dh.Set(replacing);

            using var again = game.Restart();
            // Moved an hour back, the 30-minute bonus has expired by the next start, which clears
            // Collecting's bonus id.
            Assert.Equal(0, MafiaContext.DataHelper.GetCollectingWorkplace(LocationType.City).BonusId);
            Assert.Empty(errors);
        }
    }
}
