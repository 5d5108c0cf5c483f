/*
 * Shows bonuses and bonus sets as one adapter-driven list, three items per row, and performs their
 * diamond purchases. Start keeps only bonuses whose place type is not None and copies all sets
 * before attaching itself as adapter, so the list reads counts only after the data exists. The
 * adapter maps positions to a header, bonus rows, a second header and set rows, and hands each row
 * a slice of the data; row clicks come back to the two buy handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mafia.App.Common;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using Mafia.Library.View;
using UnityEngine;

namespace Mafia.App.Ui.Shop {
	public class ShopDialog : Dialog, OptimizedTypedListView.IListAdapter {

		[SerializeField] private BonusesSetup _bonusesSetup;
		[SerializeField] private OptimizedTypedListView _listView;

		private List<BonusData> _bonuses;
		private List<BonusSetData> _bonusesSets;
		
		private void Start() {
			base.Start();
			_bonuses = _bonusesSetup.BonusesData.Where(data => data.PlaceType != BonusPlaceType.None).ToList();
			_bonusesSets = _bonusesSetup.BonusesSetData.ToList();
			_listView.SetAdapter(this);
		}

		public int GetItemsCount() {
			// For example, 7 bonuses and 4 sets give 1 + 3 + 1 + 2 = 7 rows.
			return 1 + Mathf.CeilToInt((float) _bonuses.Count / 3) + 1 + Mathf.CeilToInt((float) _bonusesSets.Count / 3);
		}

		public int GetViewTypeNumber(int position) {
			if (position == 0) {
				return 0;
			}
			// Types: 0 is the first header, 1 a bonus row, 2 the second header at position
			// ceil(bonuses / 3) + 1, and 3 every set row after it.
			if (position < Mathf.CeilToInt((float) _bonuses.Count / 3) + 1) {
				return 1;
			}
			if (position == Mathf.CeilToInt((float) _bonuses.Count / 3) + 1) {
				return 2;
			}
			return 3;
		}

		public void SetupView(int position, int type, GameObject itemObject) {
			switch (type) {
				case 1:
					// The row at position p starts at bonus (p - 1) * 3 and takes at most 3; with
					// 7 bonuses, position 3 starts at 6 and takes 1.
					itemObject.GetComponent<ShopBonusRowItemView>().Setup(_bonuses.GetRange((position - 1) * 3, Mathf.Min(3, _bonuses.Count - (position - 1) * 3)), OnBuyBonusClicked);
					break;
				case 0:
				case 2:
					break;
				case 3:
					// With 7 bonuses, set rows begin at position 5: position 5 starts at set 0 and
					// position 6 at set 3.
					int setsStart = (position - 2 - Mathf.CeilToInt((float) _bonuses.Count / 3)) * 3;
					itemObject.GetComponent<ShopBonusSetRowItemView>().Setup(_bonusesSets.GetRange(setsStart, Mathf.Min(3, _bonusesSets.Count - setsStart)), OnBuyBonusSetClicked);
					break;
			}
		}


		private void OnBuyBonusClicked(BonusData bonusData) {
			if (PlayerState.GetDiamondsCount() >= bonusData.DiamondsPrice) {
				// The price is deducted before the bonus is stored; Random.Range(0, 2) returns 0
				// or 1, which picks one of two sounds.
				PlayerState.AppendDiamondsCount(-bonusData.DiamondsPrice);
				MafiaContext.DataHelper.Set(new Bonus(bonusData));
				Messenger.Broadcast("MessageKeys_bonus_purchased");
                Context.SoundPlayer.PlaySound(UnityEngine.Random.Range(0, 2) == 1 ? "take_present_1" : "take_present_2", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
			} else {
				MafiaDialogsContainer mafiaDialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
				// Without enough diamonds, a no-money dialog opens whose action shows the premium
				// shop.
				mafiaDialogsContainer.ShowNoMoneyDialog("no_diamonds_title", "no_diamonds_message", () => {
					mafiaDialogsContainer.ShowPremShopDialog(0.738f);
				});
			}
		}
		private void OnBuyBonusSetClicked(BonusSetData setData) {
			if (PlayerState.GetDiamondsCount() >= setData.PriceInDiamonds) {
				// The set price is deducted once; each entry then adds its Quantity of separate
				// bonuses, and none if the quantity is zero.
				PlayerState.AppendDiamondsCount(-setData.PriceInDiamonds);
				BonusData bonusData1 = _bonusesSetup.BonusesData[setData.BonusSetItem1.BonusNumber];
				for (int i = 0; i < setData.BonusSetItem1.Quantity; i++) {
					MafiaContext.DataHelper.Set(new Bonus(bonusData1));
				}
				BonusData bonusData2 = _bonusesSetup.BonusesData[setData.BonusSetItem2.BonusNumber];
				for (int i = 0; i < setData.BonusSetItem2.Quantity; i++) {
					MafiaContext.DataHelper.Set(new Bonus(bonusData2));
				}
				BonusData bonusData3 = _bonusesSetup.BonusesData[setData.BonusSetItem3.BonusNumber];
				for (int i = 0; i < setData.BonusSetItem3.Quantity; i++) {
					MafiaContext.DataHelper.Set(new Bonus(bonusData3));
				}
				Messenger.Broadcast("MessageKeys_bonus_purchased");
                Context.SoundPlayer.PlaySound(UnityEngine.Random.Range(0, 2) == 1 ? "take_present_1" : "take_present_2", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
			} else {
				MafiaDialogsContainer mafiaDialogsContainer = FindObjectOfType<MafiaDialogsContainer>();
				mafiaDialogsContainer.ShowNoMoneyDialog("no_diamonds_title", "no_diamonds_message", () => {
					mafiaDialogsContainer.ShowPremShopDialog(0.738f);
				});
			}
		}
	}
}
