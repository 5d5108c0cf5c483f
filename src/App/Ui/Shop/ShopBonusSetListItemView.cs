/*
 * One bonus set offer in the shop. Setup resolves the set's three entries by bonus number from the
 * bonuses setup, shows the set image and price, and shows as the old price the sum of buying the
 * entries separately. On a buy click, if the player can afford the set, one flying icon is
 * launched per entry. A sound then plays and the set is passed to the handler, whether or not the
 * icons flew.
 */
using System;
using DG.Tweening;
using Mafia.App.Dialogs;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.View;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Shop {
	public class ShopBonusSetListItemView : MonoBehaviour {
		[SerializeField] private TextMeshProUGUI _priceText;
		[SerializeField] private TextMeshProUGUI _oldPriceText;
		[SerializeField] private Button _buyButton;
		[SerializeField] private Image _fullImage;
		[SerializeField] private BonusesSetup _bonusesSetup;
		private BonusSetData _setData;
		private Action<BonusSetData> _onBuyClicked;
		[SerializeField] private GameObject _bonusItem;
		
	

		public void Setup(BonusSetData setData, Action<BonusSetData> onBuyClicked) {
			_setData = setData;
			BonusData bonusData1 = _bonusesSetup.BonusesData[setData.BonusSetItem1.BonusNumber];
			BonusData bonusData2 = _bonusesSetup.BonusesData[setData.BonusSetItem2.BonusNumber];
			BonusData bonusData3 = _bonusesSetup.BonusesData[setData.BonusSetItem3.BonusNumber];

			_fullImage.sprite = setData.FullImage;
			_onBuyClicked = onBuyClicked;
			_priceText.SetText(setData.PriceInDiamonds.ToString());
			// For example, prices 10, 20 and 30 with quantities 2, 1 and 1 give 20 + 20 + 30 = 70.
			long oldPrice = bonusData1.DiamondsPrice * setData.BonusSetItem1.Quantity + 
			                bonusData2.DiamondsPrice * setData.BonusSetItem2.Quantity + 
			                bonusData3.DiamondsPrice * setData.BonusSetItem3.Quantity;
			_oldPriceText.SetText(oldPrice.ToString());
		}
		
		private void MoveBonus(BonusData bonusData) {
			Vector2 bonusPos = transform.position;
			Bonus bonus = new Bonus(bonusData);
			GameObject bonusObject = Instantiate(_bonusItem, transform.parent);
			bonusObject.GetComponentInChildren<BonusUiViewSmall>(true).Setup(bonus);
			bonusObject.SetActive(true);
			bonusObject.transform.position = bonusPos;
			bonusObject.transform.DOScale(0, 0f);

			Sequence mainPath = DOTween.Sequence();
			Sequence scaleSequence = DOTween.Sequence();
			scaleSequence.Append(bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 1.2f, 0.5f));
			scaleSequence.Append(bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 0.5f, 0.5f));
			// The first hop goes to a random point within 3 units of the start after a random
			// delay of 0 to 0.2 seconds, so the three icons scatter before converging.
			mainPath.Append(bonusObject.GetComponent<RectTransform>().DOMove(bonusPos + UnityEngine.Random.insideUnitCircle * 3, 0.5f)
				.SetEase(Ease.OutExpo).SetDelay(UnityEngine.Random.Range(0f, 0.2f)));


			// The second hop to the bonusTarget object is appended after the scatter, and the icon
			// is destroyed when it lands.
			mainPath.Append(bonusObject.transform.DOMove(GameObject.FindWithTag("bonusTarget").transform.position, 0.7f).SetEase(Ease.InSine)
				.OnComplete(() => {
					bonusObject.transform.parent = null;
					Destroy(bonusObject);
				}));
			_bonusItem.SetActive(false);
		}

		private void Awake() {
			_buyButton.onClick.AddListener(() => {
				// The balance is checked here because the buy handler deducts the price.
				if (PlayerState.GetDiamondsCount() >= _setData.PriceInDiamonds) {
					MoveBonus(_bonusesSetup.BonusesData[_setData.BonusSetItem1.BonusNumber]);
					MoveBonus(_bonusesSetup.BonusesData[_setData.BonusSetItem2.BonusNumber]);
					MoveBonus(_bonusesSetup.BonusesData[_setData.BonusSetItem3.BonusNumber]);
				}
                Context.SoundPlayer.PlaySound("bonus_using", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
				_onBuyClicked.Invoke(_setData);
			});
		}
	}
}
