/*
 * Drives the chests dialog through the Game harness. Chests are added to the player's data on one
 * run, the chests lock is set open, and the game is restarted so the City reads both at start. One
 * test opens owned chests and checks the items the opened-chest view shows against the player's
 * diamonds, money, bonus rows and the open-chests task. The other checks that a chest with none
 * owned offers buy, which opens the premium shop scrolled to a set position.
 */
using System.Linq;
using Mafia.App.Chests;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.Plot.Locks;
using Mafia.App.PremShop;
using Mafia.App.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Task = Mafia.App.Tasks.Task;

namespace Mafia.Tests
{
    [Collection("engine")]
    public class ChestsJobTests
    {
        /// <summary>
        /// Path prefix of the chests list dialog. The tests expect owned chests in the first rows
        /// (parentTransform1, 2) and unowned ones after them.
        /// </summary>
        private const string List = "Canvas/DialogsParent/dialog_chests_list(Clone)/";

        /// Owned chests come first and offer open; opening one credits what it shows and lowers its count.
        [Fact]
        public void OwnedChestsOpenAndCreditWhatTheyShow()
        {
            using var first = new Game().Started();
            ChestUtils.AddChests(ChestType.BRONZE, 1);
            ChestUtils.AddChests(ChestType.PLATINUM, 2);
            // The chests were written during the first run, so only this restart shows them
            // together with the unlocked button.
            using var game = Unlocked(first);
            var setup = Resources.Load<ChestsSetup>("Data/ChestsSetup");
            game.Click("Canvas/Interface/chestsButton");
            game.Wait(1);
            Assert.NotNull(Player.Find(List + "parentTransform1/BRONZE/openButton"));
            Assert.NotNull(Player.Find(List + "parentTransform2/PLATINUM/openButton"));
            // Gold is not owned, so its third-row entry must have buy and no open.
            Assert.NotNull(Player.Find(List + "parentTransform3/GOLD/buyButton"));
            Assert.Null(Player.Find(List + "parentTransform3/GOLD/openButton"));
            game.Click(List + "closeButton");
            foreach (var type in new[] { ChestType.BRONZE, ChestType.PLATINUM })
            {
                game.Click("Canvas/Interface/chestsButton");
                game.Wait(1);
                // The counts are taken again on each turn of the loop, so the asserts below
                // measure only this chest's rewards.
                long diamonds = PlayerState.GetDiamondsCount(), count = ChestUtils.GetChestsCount(type);
                double money = PlayerState.GetMoneyCount();
                int bonuses = MafiaContext.DataHelper.Get<Bonus>().Count();

                game.Click(List + $"parentTransform1/{type}/openButton"); // the owned one comes first
                var view = Player.Find($"Canvas/DialogsParent/dialog_chest_opened(Clone)/{type}Chest");
                // Only the children named with (Clone) are the spawned item views, and their
                // number must equal the chest type's ItemsCount.
                var items = view.transform.Cast<Transform>().Select(t => t.gameObject)
                    .Where(g => g.name.EndsWith("(Clone)")).ToList();
                Assert.Equal(setup.Get(type).ItemsCount, items.Count);
                long shownDiamonds = items.Where(g => g.name.StartsWith("diamonds")).Sum(g => long.Parse(g.GetComponent<Text>().text));
                Assert.Equal(diamonds + shownDiamonds, PlayerState.GetDiamondsCount());
                Assert.Equal(items.Any(g => g.name.StartsWith("money")), PlayerState.GetMoneyCount() > money);
                // Each bonus set adds BonusSetSize rows, so taking those off leaves one row per
                // single bonus item. For example, 3 new rows from one set of 1+1+1 with no
                // bonusItem gives 0 == 3 - 1*3.
                Assert.Equal(items.Count(g => g.name.StartsWith("bonusItem")), MafiaContext.DataHelper.Get<Bonus>().Count() - bonuses
                    - items.Count(g => g.name.StartsWith("bonusSet")) * BonusSetSize());
                Assert.Equal(count - 1, ChestUtils.GetChestsCount(type));
                game.Wait(3);
                game.Click("Canvas/DialogsParent/dialog_chest_opened(Clone)/takeButton");
                game.Wait(2);
            }
            // Two chests opened: the permanent open-chests task counts them.
            var openChests = MafiaContext.DataHelper.Get<Task>()
                .Single(t => TasksContainer.Get(t).Type == TaskType.OPEN_CHESTS && TasksContainer.Get(t).TimeSpan == TaskTimeSpan.ETERNAL);
            // The 2 comes from the BRONZE and PLATINUM opens in the loop. The task is picked as
            // the single OPEN_CHESTS task with the ETERNAL time span.
            Assert.Equal(2, openChests.Value);
        }

        /// With none owned a chest offers only buy, which leads to the premium shop at the chests' position.
        [Fact]
        public void AChestNotOwnedOffersTheShop()
        {
            using var game = Unlocked(new Game().Started());
            game.Click("Canvas/Interface/chestsButton");
            game.Wait(1);
            Assert.Null(Player.Find(List + "parentTransform1/BRONZE/openButton"));
            game.Click(List + "parentTransform1/BRONZE/buyButton");
            var shop = Object.FindObjectOfType<PremPurchasesListDialog>();
            // The exact normalized scroll value is compared, so a change to the shop's layout or
            // its chests position breaks this assert.
            Assert.Equal(0.24f, shop.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition);
        }

        /// The chests button opens after a step of the plot (a comic, an upgrade): here set as done.
        private static Game Unlocked(Game game)
        {
            // The flag goes into the running game's data, so only the restart below brings the
            // chests button up.
            LockUtils.SetUnlocked(LockType.CHESTS, true);
            return game.Restart();
        }

        private static int BonusSetSize()
        {
            // The size is read from the first set in the setup data as the sum of its three items'
            // quantities.
            var set = Resources.Load<BonusesSetup>("Data/BonusesSetup").BonusesSetData[0];
            return set.BonusSetItem1.Quantity + set.BonusSetItem2.Quantity + set.BonusSetItem3.Quantity;
        }
    }
}
