/*
 * Upgrades workplaces through their upgrade view and the upgrade dialog, checking the shown price
 * and capacity gain against GameBalance.GetCalculatedUpgradeInfo. Buy needs the dialog already
 * open on the given workplace. It takes a snapshot of money, level and capacity, picks a step
 * toggle, compares the dialog texts, buys, and checks each change. City and Swipe come from
 * WorkplacePurchaseTests through the static using.
 */
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Gameplay.View.Workplaces;
using Mafia.Library;
using TMPro;
using UnityEngine;
using Xunit;
using static Mafia.Tests.WorkplacePurchaseTests;

namespace Mafia.Tests
{
    /// J19: upgrading a workplace through its upgrade view and the upgrade dialog.
    [Collection("engine")]
    public class UpgradeTests
    {
        private const string Dialog = "Canvas/DialogsParent/dialog_buy_upgrades(Clone)/";

        private static string Text(string name) => Player.Find(Dialog + name).GetComponent<TMP_Text>().text;

        private static WorkplaceController Controller(string path) => Player.Find(path).GetComponent<WorkplaceController>();

        /// Picks the step's toggle, checks the shown price and capacity gain, buys, and checks the charge and the new values.
        private static void Buy(Game game, WorkplaceController controller, string toggle, long levels)
        {
            var workplace = controller.Workplace;
            // Taken before the toggle, so the expected changes are measured from the state the
            // price was computed on.
            var (money, level, capacity) = (PlayerState.GetMoneyCount(), workplace.Level, workplace.Capacity);
            game.Click(Dialog + toggle);
            // Computed from the unchanged workplace, this is what the dialog should have priced
            // for the same number of levels.
            var info = GameBalance.GetCalculatedUpgradeInfo(controller.WorkplaceSetup, workplace, levels);
            Assert.Equal(LargeNumber.ToString(info.Price), Text("price"));
            Assert.Equal($"+{LargeNumber.ToString(info.CapacityBonus)} ", Text("capacityBonusText"));
            game.Click(Dialog + "positiveButton");
            // Money and capacity are doubles, compared to 6 decimal places.
            Assert.Equal(money - info.Price, PlayerState.GetMoneyCount(), 6);
            // The test expects the controller's workplace object itself to carry the new level.
            Assert.Equal(level + levels, workplace.Level);
            Assert.Equal(capacity + info.CapacityBonus, workplace.Capacity, 6);
        }

        [Fact]
        public void EachWorkplaceUpgradedBy1And10IsChargedTheShownPriceAndPaidItsMilestoneDiamonds()
        {
            using var game = City(1e6);
            // Two robbery floors are bought, so four workplaces can be upgraded.
            for (int floor = 1; floor <= 2; floor++)
            {
                Swipe(game, "moneyPriceText");
                game.Click("Canvas/DialogsParent/dialog_buy_workplace(Clone)/buyButton");
            }
            game.Click("Canvas/DialogsParent/dialog_daily_prizes(Clone)/closeButton"); // the second floor checks the daily prize
            var errors = Game.Exceptions();
            foreach (var path in new[] { "Delivering", "Collecting", "Robbery(Clone)", "Robbery(Clone)#2" })
            {
                game.Click(path + "/upgradeView");
                // The 1X step and then the 10X step take each workplace from 1 to 12, past level
                // 10.
                Buy(game, Controller(path), "toggle1X", 1);
                Buy(game, Controller(path), "toggle10X", 10);
                game.Click(Dialog + "closeButton");
                game.Wait(3);
                Assert.Contains(path + "/upgradeView/levelText  \"LVL 12\"", game.Screen);
            }
            Assert.Empty(errors);
            Assert.Equal(4 * 3, PlayerState.GetDiamondsCount()); // level 10 pays 3 diamonds at each
            Assert.Contains("Canvas/Interface/diamondsText  \"12\"", game.Screen);

            // After the restart, the stored levels and the second floor's label must still read
            // 12.
            using var again = game.Restart();
            Assert.Equal(12, MafiaContext.DataHelper.GetDeliveringWorkplace(LocationType.City).Level);
            Assert.Equal(12, MafiaContext.DataHelper.GetCollectingWorkplace(LocationType.City).Level);
            Assert.Equal(12, MafiaContext.DataHelper.GetRobberyWorkplace(LocationType.City, 2).Level);
            Assert.Contains("Robbery(Clone)#2/upgradeView/levelText  \"LVL 12\"", again.Screen);
        }

        [Fact]
        public void TooLittleMoneyLeavesTheBuyButtonRefusingAndMaxBuysWhatTheMoneyCovers()
        {
            using var game = City(25);
            game.Click("Delivering/upgradeView");
            // Ten levels cost more than 25, so the buy click changes nothing: the level stays 1
            // and the money stays 25.
            game.Click(Dialog + "toggle10X");
            game.Click(Dialog + "positiveButton");
            Assert.Equal(1, Controller("Delivering").Workplace.Level);
            Assert.Equal(25, PlayerState.GetMoneyCount());
            Buy(game, Controller("Delivering"), "toggleMax", 2); // 10 + 11.5 of 25; the third level's 13.2 is too much
            // 25 − (10 + 11.5) = 3.5.
            Assert.Equal(3.5, PlayerState.GetMoneyCount(), 6);
            // Max stays selected with 3.5 left, so this click buys nothing and the level stays 3.
            game.Click(Dialog + "positiveButton");
            Assert.Equal(3, Controller("Delivering").Workplace.Level);
        }

        [Fact]
        public void AMilestonePaysItsDiamondsOnce()
        {
            using var game = City(1e6);
            game.Click("Delivering/upgradeView");
            // Each click here buys one level: nine clicks reach level 10 and its 3 diamonds.
            for (int i = 0; i < 9; i++) game.Click(Dialog + "positiveButton");
            Assert.Equal(10, Controller("Delivering").Workplace.Level);
            Assert.Equal(3, PlayerState.GetDiamondsCount());
            // Going on to level 20 pays nothing more for level 10.
            Buy(game, Controller("Delivering"), "toggle10X", 10);
            Assert.Equal(3, PlayerState.GetDiamondsCount());
        }
    }
}
