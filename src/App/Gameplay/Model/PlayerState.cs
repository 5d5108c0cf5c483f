/*
 * Keeps the money and diamond balances under two storage keys. Each append adds the delta through
 * DataHelper, then broadcasts the new total, the delta and a display delay, and passes the new
 * total to achievements.
 */
using Mafia.App.Common;
using Mafia.Library;
using static Mafia.Library.Common.Context;
using UnityEngine;

namespace Mafia.App.Gameplay.Model
{
    public static class PlayerState
    {
	    public const string MONEY_PREF = "PlayerState_money";
	    public const string DIAMONDS_PREF = "PlayerState_diamonds";

	    public static double GetMoneyCount()
	    {
		    return DataHelper.GetDouble(MONEY_PREF);
	    }

	    /// <summary>
	    /// delay is only placed in the broadcast bundle for listeners; this method does not wait.
	    /// The returned value is the total after adding.
	    /// </summary>
	    public static double AppendMoneyCount(double count, float delay = 0)
	    {
		    double result = DataHelper.AppendDouble(MONEY_PREF, count);

		    Messenger.Broadcast(MessageKeys.MONEY_UPDATED, new Bundle()
			    .Set(MessageKeys.MONEY_UPDATED_VALUE, result)
			    .Set(MessageKeys.MONEY_CHANGE_VALUE, count)
			    .Set(MessageKeys.VALUE_UPDATE_DELAY, delay));

		    AchievementsUtils.OnMoneyAdded(result);
            return result;
	    }

	    public static long GetDiamondsCount()
	    {
		    return DataHelper.GetLong(DIAMONDS_PREF);
	    }

	    public static long AppendDiamondsCount(long count, float delay = 0)
	    {
		    long result = DataHelper.AppendLong(DIAMONDS_PREF, count);

		    Messenger.Broadcast(MessageKeys.DIAMONDS_UPDATED, new Bundle()
			    .Set(MessageKeys.DIAMONDS_UPDATED_VALUE, result)
			    .Set(MessageKeys.DIAMONDS_CHANGE_VALUE, count)
			    .Set(MessageKeys.VALUE_UPDATE_DELAY, delay));

		    AchievementsUtils.OnDiamondsAdded(result);
            return result;
	    }
    }
}
