/*
 * Drives the premium shop through the UI: where its list opens from each entry point, and what an
 * unpaid and a paid purchase grant. OpenShopPosition taps each given path with a second's wait,
 * reads the shop list's scroll position and closes the shop, so the next call starts from the main
 * screen. Whether a purchase is paid comes from Billing.TestPurchasesPaid, a static flag, so the
 * test that sets it clears it in finally for the tests after it.
 */
using System;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.PremShop;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using Xunit;
using Object = UnityEngine.Object;

namespace Mafia.Tests
{
    [Collection("engine")]
    public class PremShopJobTests
    {
        private const string Shop = "Canvas/DialogsParent/dialog_prem_shop(Clone)/";
        private const string Info = "Canvas/dialog_prem_info(Clone)/";

        private static float OpenShopPosition(Game game, params string[] clicks)
        {
            foreach (var path in clicks) { game.Click(path); game.Wait(1); }
            // If the taps did not open the shop, FindObjectOfType returns null and this line
            // throws, failing the test.
            float pos = Object.FindObjectOfType<PremPurchasesListDialog>().GetComponentInChildren<ScrollRect>().verticalNormalizedPosition;
            game.Click(Shop + "closeButton");
            game.Wait(1);
            return pos;
        }

        /// The shop opens from the HUD, the +money and +diamonds buttons and a no-money dialog, each at its position.
        [Fact]
        public void TheShopOpensFromEachEntryPoint()
        {
            using var game = new Game().Started();
            // The HUD button's position is not compared, only that the shop opens.
            OpenShopPosition(game, "Canvas/Interface/premShopButton");
            Assert.Equal(0.35f, OpenShopPosition(game, "Canvas/Interface/addMoneyButton"));
            Assert.Equal(0.738f, OpenShopPosition(game, "Canvas/Interface/addDiamondsButton"));
            // With the start's money the hire is refused; the no-money dialog's positive button
            // opens the shop at its own position.
            Assert.Equal(0.32f, OpenShopPosition(game, "Delivering/managerView/button", "Canvas/DialogsParent/dialog_hire_manager(Clone)/hireButton",
                "Canvas/DialogsParent/dialog_no_money(Clone)/positiveButton"));
        }

        /// The info dialog shows the chosen purchase; an unpaid buy grants nothing and leaves the dialog open;
        /// restoring finds nothing and says so.
        [Fact]
        public void AnUnpaidBuyGrantsNothing()
        {
            using var game = new Game().Started();
            game.Click("Canvas/Interface/premShopButton");
            game.Wait(1);
            game.Click(Shop + "X2_PASSIVE_INCOME/buyButton");
            Assert.Contains(Info + "nameText  \"Double income while away\"", game.Screen);
            Assert.Contains(Info + "priceText  \"$2.99\"", game.Screen);
            // With the flag false the purchase is not paid: no bonus is added, nothing is recorded
            // and the info dialog stays open.
            int bonuses = MafiaContext.DataHelper.Get<Bonus>().Count();
            game.Click(Info + "buyButton");
            game.Wait(1);
            Assert.False(PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_PASSIVE_INCOME));
            Assert.Equal(bonuses, MafiaContext.DataHelper.Get<Bonus>().Count());
            Assert.NotNull(Player.Find(Info + "buyButton"));

            game.Click(Info + "closeButton");
            game.Click(Shop + "closeButton");
            game.Wait(1);
            game.Click("Canvas/Interface/settingsButton");
            game.Wait(1);
            // Even with nothing to restore, the result is shown by a toast.
            game.Click("Canvas/DialogsParent/dialog_settings(Clone)/restorePurchasesButton");
            game.Wait(0.5f);
            Assert.Contains("Toast(Clone)/messageText  \"Purchases restored\"", game.Screen);
        }

        /// Paid (a test's setting of the billing stand-in): the buy credits the diamonds that the info shows, once, adds the free bonus and closes.
        [Fact]
        public void APaidBuyCreditsItsDiamondsAndTheFreeBonus()
        {
            Billing.TestPurchasesPaid = true;
            try
            {
                using var game = new Game().Started();
                game.Click("Canvas/Interface/addDiamondsButton");
                game.Wait(1);
                game.Click(Shop + "DIAMONDS_PACK_2/buyButton");
                Assert.Contains(Info + "scroll/viewport/descriptions/firstDescription(Clone)/text  \"Pouch of diamonds x120\"", game.Screen);
                long diamonds = PlayerState.GetDiamondsCount();
                int bonuses = MafiaContext.DataHelper.Get<Bonus>().Count();
                game.Click(Info + "buyButton");
                game.Wait(1);
                // The 120 credited match the pack's description, the free bonus adds one stored
                // bonus, and the info dialog gives way to the prize dialog.
                Assert.Equal(diamonds + 120, PlayerState.GetDiamondsCount());
                Assert.Equal(bonuses + 1, MafiaContext.DataHelper.Get<Bonus>().Count());
                Assert.Null(Player.Find(Info + "buyButton"));
                Assert.NotNull(Object.FindObjectOfType<Mafia.App.Ui.Prizes.GetPrizeDialog>());
            }
            finally { Billing.TestPurchasesPaid = false; }
        }
    }
}
