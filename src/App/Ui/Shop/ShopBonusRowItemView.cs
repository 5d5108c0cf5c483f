/*
 * Fills one shop row with one bonus per slot view, showing as many slots as there are bonuses and
 * hiding the rest.
 */
using Mafia.App.Gameplay.Model.Bonuses;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Mafia.App.Ui.Shop {
	public class ShopBonusRowItemView : MonoBehaviour {
		[SerializeField] private ShopBonusListItemView[] _views;
        
		public void Setup(List<BonusData> bonuses, Action<BonusData> onBuyClicked) {
			int index = 0;
			for (; index < bonuses.Count; index++) {
				_views[index].gameObject.SetActive(true);
				_views[index].Setup(bonuses[index], onBuyClicked);
			}
			
			// For example, 2 bonuses in 3 slots leave the third slot hidden.
			for (; index < _views.Length; index++) {
				_views[index].gameObject.SetActive(false);
			}
		}
	}
}
