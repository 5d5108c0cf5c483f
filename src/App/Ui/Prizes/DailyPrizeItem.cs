/*
 * Adds a serialized day number to PrizeItem so that a daily prize can be matched with the player's
 * streak day.
 */
using System;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    [Serializable]
	public class DailyPrizeItem : PrizeItem
	{
		[SerializeField]
		private int _day;

		public int Day
		{
			get
			{
				return _day;
			}
		}
	}
}
