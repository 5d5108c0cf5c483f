using System;
using Mafia.App;
using Mafia.App.Common;
using Mafia.App.Gameplay.Model;
using Mafia.App.PremShop;
using Mafia.App.Ui.Prizes;
using Mafia.Library;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Mafia.Tests
{
    [Collection("engine")]
    public class PremPurchaseTests : IDisposable
    {
        private int _completed;

        public PremPurchaseTests()
        {
            Billing.TestPurchasesPaid = true;
            Messenger.AddListener(MessageKeys.PREM_PURCHASE_COMPLETED, OnCompleted);
        }

        public void Dispose()
        {
            Billing.TestPurchasesPaid = false;
            Messenger.RemoveListener(MessageKeys.PREM_PURCHASE_COMPLETED, OnCompleted);
        }

        private void OnCompleted(Bundle bundle) => _completed++;

        private static void Buy(Game game, string sku)
        {
            string error = "no answer";
            MafiaContext.PremPurchaseHelper.MakePurchase(sku, e => error = e);
            game.Wait(1);
            Assert.Null(error);
        }

        /// An upgrade shows its prize once: a restore (the settings' button) applies it again without a second
        /// prize. A diamonds pack is credited once, though the store reports it twice (before and after verification).
        /// (The restore comes first: the billing stand-in would restore the diamonds pack too.)
        [Fact]
        public void PurchasesAreGrantedOnce()
        {
            using var game = new Game().Started();
            Buy(game, "x2_active_income");
            Assert.True(PremPurchaseUtils.IsPurchased(PremPurchaseType.X2_ACTIVE_INCOME));
            game.Click("Canvas/DialogsParent/dialog_get_prize(Clone)/collectButton");
            game.Wait(3);
            Assert.Equal(1, _completed);
            Assert.Null(UnityEngine.Object.FindObjectOfType<GetPrizeDialog>());

            MafiaContext.PremPurchaseHelper.RestoreCompletedTransactions(null);
            game.Wait(1);
            Assert.Equal(2, MafiaContext.DataHelper.GetLong(PremPurchaseUtils.PURCHASED_PREF_PREFIX + PremPurchaseType.X2_ACTIVE_INCOME));
            Assert.Null(UnityEngine.Object.FindObjectOfType<GetPrizeDialog>());
            Assert.Equal(1, _completed);

            long diamonds = PlayerState.GetDiamondsCount();
            Buy(game, "diamonds_pack_1");
            Assert.Equal(diamonds + PremPurchaseUtils.GetDiamondsCount(PremPurchaseType.DIAMONDS_PACK_1), PlayerState.GetDiamondsCount());
        }
    }
}
