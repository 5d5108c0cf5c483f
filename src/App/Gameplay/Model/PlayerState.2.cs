using DG.Tweening;
using Mafia.Library.Common.Context;
using Mafia.Library.Utils;
using UnityEngine;
using Mafia.Library;
using Mafia.App.Common;

namespace Mafia.App.Gameplay.Model
{
    public static class PlayerState
    {
        public const string MONEY_PREF = "PlayerState_money";

        public const string DIAMONDS_PREF = "PlayerState_diamonds";
        
        /// <summary>
        /// Balances are stored under fixed preference keys. Renaming them would lose the saved
        /// values.
        /// </summary>
        public static double GetMoneyCount()
            => DataHelper.GetDouble(MONEY_PREF);

        /// <summary>
        /// count may be negative to spend. Listeners get the new total, the change and a delay for
        /// the display, and achievements are then checked against the new total.
        /// </summary>
        public static double AppendMoneyCount(double count, float delay = 0)
        {
            var newCount = DataHelper.AppendDouble(MONEY_PREF, count);
            Messenger.Broadcast(MessageKeys.MONEY_UPDATED, new Bundle()
                .Set(MessageKeys.MONEY_UPDATED_VALUE, newCount)
                .Set(MessageKeys.MONEY_CHANGE_VALUE, count)
                .Set(MessageKeys.VALUE_UPDATE_DELAY, delay));
            AchievementsUtils.OnMoneyAdded(newCount);
            return newCount;
        }

        public static long GetDiamondsCount()
            => DataHelper.GetLong(DIAMONDS_PREF);

        /// <summary>
        /// Works the same way as money but with integer gem counts.
        /// </summary>
        public static long AppendDiamondsCount(long count, float delay = 0)
        {
            var newCount = DataHelper.AppendLong(DIAMONDS_PREF, count);
            Messenger.Broadcast(MessageKeys.DIAMONDS_UPDATED, new Bundle()
                .Set(MessageKeys.DIAMONDS_UPDATED_VALUE, newCount)
                .Set(MessageKeys.DIAMONDS_CHANGE_VALUE, count)
                .Set(MessageKeys.VALUE_UPDATE_DELAY, delay));
            AchievementsUtils.OnDiamondsAdded(newCount);
            return newCount;
        }
    }
}
