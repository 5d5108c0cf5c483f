/*
 * Fills one row with one bonus set per slot view, hiding the slots past the number of sets given.
 */
using Mafia.App.Gameplay.Model.Bonuses;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Mafia.App.Ui.Shop {
	public class ShopBonusSetRowItemView : MonoBehaviour {
		[SerializeField] private ShopBonusSetListItemView[] _views;

		public void Setup(List<BonusSetData> bonusSets, Action<BonusSetData> onBuyClicked) {
			int index = 0;
			for (; index < bonusSets.Count; index++) {
				_views[index].gameObject.SetActive(true);
				_views[index].Setup(bonusSets[index], onBuyClicked);
			}
			
			// An empty list hides every slot.
			for (; index < _views.Length; index++) {
				_views[index].gameObject.SetActive(false);
			}
		}
	}
}
