/*
 * One purchasable bonus in the shop: Setup stores the bonus and buy handler and shows the bonus
 * view and its diamond price. A click plays a sound and then passes the bonus to the handler. When
 * the player has enough diamonds, it first launches a copy of the bonus item that grows, shrinks
 * and flies to the object tagged bonusTarget.
 */
using System;
using DG.Tweening;
using Mafia.App.Gameplay.Model;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.App.View;
using Mafia.Library.Collections;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Ui.Shop {
	public class ShopBonusListItemView : MonoBehaviour {
		[SerializeField] private TextMeshProUGUI _priceText;
		[SerializeField] private BonusUiView _bonusView;
		[SerializeField] private Button _buyButton;

		private GameObjectPool _poolBonuses;
		[SerializeField] private GameObject _bonusItem;
		private BonusData _bonusData;
		private Action<BonusData> _onBuyClicked;
		
		private void Awake() {
			_buyButton.onClick.AddListener(() => {
                Context.SoundPlayer.PlaySound("bonus_using", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
                // MoveBonus checks the balance before the purchase callback deducts the price, so
                // the boost flies exactly when the player can afford it.
                MoveBonus();
                _onBuyClicked.Invoke(_bonusData);
            });
		}

		public void Setup(BonusData bonusData, Action<BonusData> onBuyClicked) {
			_bonusData = bonusData;
			_onBuyClicked = onBuyClicked;
			_bonusView.Setup(bonusData);
			_priceText.SetText(bonusData.DiamondsPrice.ToString());
		}

		private void MoveBonus() {
			if (PlayerState.GetDiamondsCount() >= _bonusData.DiamondsPrice) {
				Vector2 bonusPos = transform.position;
				Bonus bonus = new Bonus(_bonusData);
				// The clone is placed under this item's parent at this item's position and
				// activated explicitly, so the template's own active state does not matter.
				GameObject bonusObject = Instantiate(_bonusItem, transform.parent);
				bonusObject.GetComponentInChildren<BonusUiViewSmall>(true).Setup(bonus);
				bonusObject.SetActive(true);
				bonusObject.transform.position = bonusPos;
				bonusObject.transform.DOScale(0, 0f);

				Sequence scaleSequence = DOTween.Sequence();
				// The scale targets are 1.2 and then 0.4 times the scale read when the sequence is
				// built, each taking half a second, while the one-second move runs alongside.
				scaleSequence.Append(bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 1.2f, 0.5f));
				scaleSequence.Append(bonusObject.transform.DOScale(bonusObject.transform.localScale.x * 0.4f, 0.5f));
				bonusObject.transform.DOMove(GameObject.FindWithTag("bonusTarget").transform.position, 1f).SetEase(Ease.InSine)
					.OnComplete(() => {
						// Destroy takes effect at the end of the frame; detaching first removes
						// the clone from the parent's children right away.
						bonusObject.transform.parent = null;
						Destroy(bonusObject);
					});

				_bonusItem.SetActive(false);


			}
		}
	}
}
