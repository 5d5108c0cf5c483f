/*
 * Tests that drive the game's UI to buy robbery floors in the City, then check the charge, the
 * stored floor records and the text on screen. City builds a started game whose comics and
 * tutorial are marked shown and whose balances are set to exact values, then restarts it so the
 * game opens with that state. Swipe opens the purchase from the buy button, and each test then
 * clicks through a dialog. The "engine" collection keeps these tests from running in parallel with
 * others in that collection.
 */
using System;
using System.Linq;
using Mafia.App.Comics;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Locations;
using Mafia.App.Plot.Tutorial;
using UnityEngine;
using Xunit;

namespace Mafia.Tests
{
    /// J17/J18: buying robbery floors through the buy button's swipe and the buy dialog.
    [Collection("engine")]
    public class WorkplacePurchaseTests
    {
        /// <summary>
        /// Path prefix of the buy dialog; dialog object names are appended to it to find its texts
        /// and buttons.
        /// </summary>
        private const string Dialog = "Canvas/DialogsParent/dialog_buy_workplace(Clone)/";

        /// The City after a first start, with its comics and tutorial marked done, started again with this money and these diamonds.
        internal static Game City(double money, long diamonds = 0)
        {
            var game = new Game().Started();
            foreach (ComicsType type in Enum.GetValues(typeof(ComicsType))) ComicsUtils.SetComicsShown(type, true);
            TutorialUtils.SetTutorialCompleted(true);
            // Appending the difference leaves the balance at exactly the requested value: with 50
            // held and 1000 asked, 950 is appended.
            PlayerState.AppendMoneyCount(money - PlayerState.GetMoneyCount());
            PlayerState.AppendDiamondsCount(diamonds - PlayerState.GetDiamondsCount());
            // The game is started again so that it opens with the flags and balances set above.
            return game.Restart();
        }

        /// Swipes the buy button onto a price ("moneyPriceText" or "diamondsPriceText").
        internal static void Swipe(Game game, string price)
        {
            // The drag must succeed, or the dialog that the callers expect never opens.
            Assert.True(Player.Drag(Player.Find("BuyWorkplace/button"), Player.Find("BuyWorkplace/" + price)));
            game.Wait(1);
        }

        /// <summary>
        /// Counts the City's stored robbery floors; 0 means none were bought.
        /// </summary>
        private static long Floors => MafiaContext.DataHelper.GetRobberyWorkplaces(LocationType.City).Count;

        [Fact]
        public void TwoFloorsBoughtForMoneyAreChargedStoredAndShownAfterARestart()
        {
            using var game = City(1000);
            Swipe(game, "moneyPriceText");
            // The first floor costs 3, so buying it leaves 1000 − 3 = 997, and the button then
            // shows 300 for the next floor.
            Assert.Contains(Dialog + "priceText  \"3\"", game.Screen);
            game.Click(Dialog + "buyButton");
            Assert.Equal(997, PlayerState.GetMoneyCount());
            Assert.Contains("BuyWorkplace/moneyPriceText  \"300\"", game.Screen);
            Swipe(game, "moneyPriceText");
            game.Click(Dialog + "buyButton");
            game.Wait(1);
            // 997 − 300 = 697 after the second floor.
            Assert.Equal(697, PlayerState.GetMoneyCount());
            var floors = MafiaContext.DataHelper.GetRobberyWorkplaces(LocationType.City).OrderBy(r => r.Number).ToList();
            Assert.Equal(new long[] { 1, 2 }, floors.Select(r => r.Number));
            Assert.All(floors, r => Assert.Equal(1, r.Level));
            Assert.Equal(new[] { 1, 2 }, floors.Select(r => r.SkinNumber));
            Assert.Contains("dialog_daily_prizes(Clone)", game.Screen); // the second City floor checks the daily prize

            using var again = game.Restart();
            Assert.Contains("Robbery(Clone)#2/numberText  \"2\"", again.Screen);
            // After the restart both floors are still there and the balance is unchanged; the next
            // price now reads 3K.
            Assert.Contains("BuyWorkplace/moneyPriceText  \"3K\"", again.Screen);
            Assert.Equal(697, PlayerState.GetMoneyCount());
        }

        [Fact]
        public void WithoutTheMoneyOrDiamondsTheNoMoneyDialogLeadsToTheShopAndNothingIsCharged()
        {
            // 2 money is short of the 3 the first floor costs, and 14 diamonds is short of the 15
            // it costs in diamonds.
            using var game = City(2, 14);
            Swipe(game, "moneyPriceText");
            Assert.Contains("Not enough money", game.Screen);
            Assert.DoesNotContain("dialog_buy_workplace", game.Screen);
            game.Click("Canvas/DialogsParent/dialog_no_money(Clone)/positiveButton");
            game.Wait(1);
            Assert.Contains("dialog_prem_shop(Clone)", game.Screen);
            Swipe(game, "diamondsPriceText");
            Assert.Equal(2, PlayerState.GetMoneyCount());
            Assert.Equal(14, PlayerState.GetDiamondsCount());
            Assert.Equal(0, Floors);
        }

        [Fact]
        public void FloorsForDiamondsCostMoreEachUpToTheLastFloorWhereTheButtonGoes()
        {
            using var game = City(0, 400);
            for (int number = 1; number <= 10; number++)
            {
                var diamonds = PlayerState.GetDiamondsCount();
                Swipe(game, "diamondsPriceText");
                game.Click(Dialog + "buyForDiamondsButton");
                // Floor n costs 10 + 5 × n diamonds, so 15, 20 … 60, which is 375 of the 400
                // diamonds over all ten floors.
                Assert.Equal(10 + 5 * number, diamonds - PlayerState.GetDiamondsCount());
            }
            Assert.Equal(10, Floors);
            // After the tenth floor the buy button is removed, so Find returns null.
            Assert.Null(Player.Find("BuyWorkplace/button"));
        }
    }
}
