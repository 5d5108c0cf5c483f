/*
 * One chest entry in the chests list. Start fills in the configured reward chances and sample
 * bonus images. SetCount switches between open and buy states. The Open and Buy buttons forward
 * the chest's type to callbacks that the dialog sets through SetCallbacks.
 */
using DG.Tweening;
using Mafia.App.Gameplay.Model.Bonuses;
using Mafia.Library.Collections;
using Mafia.Library.View;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.App.Chests {
  
  public class ChestListItemView : MonoBehaviour {

    [SerializeField] private ChestType _type;
    
    [SerializeField] private LocalizedText _countText;
    [SerializeField] private LocalizedText _moneyChance;
    [SerializeField] private LocalizedText _diamondsChance;
    [SerializeField] private LocalizedText _bonusChance;
    [SerializeField] private LocalizedText _bonusSetChance;

    [SerializeField] private Image _bonusImage;
    [SerializeField] private Image[] _bonusPackImages;

    [SerializeField] private Button _openButton;
    [SerializeField] private Button _buyButton;

    [SerializeField] private ChestsSetup _chestsSetup;
    [SerializeField] private BonusesSetup _bonusesSetup;

    private List<IChestStateView> _stateViews;
    private Action<ChestType> _onOpenClicked;
    private Action<ChestType> _onBuyClicked;
    private long _count;

    private void Awake() {
      _stateViews = GetComponentsInChildren<IChestStateView>().ToList();
      // The listeners read the delegates at click time, so SetCallbacks must be called before the
      // first click.
      _openButton.onClick.AddListener(() => _onOpenClicked(_type));
      _buyButton.onClick.AddListener(() => _onBuyClicked(_type));
    }

    private void Start() {
      Chest chest = _chestsSetup.Get(_type);
      _moneyChance.SetExactText(string.Format("{0:P0}", chest.MoneyChance));
      _diamondsChance.SetExactText(string.Format("{0:P0}", chest.DiamondsChance));
      _bonusChance.SetExactText(string.Format("{0:P0}", chest.BonusChance));
      _bonusSetChance.SetExactText(string.Format("{0:P0}", chest.BonusesSetChance));
      BonusData[] bonusesData = _bonusesSetup.BonusesData;
      _bonusImage.sprite = bonusesData.Random().BonusImage;
      // BonusNumber values are used as indexes into BonusesData. Exactly three pack images are
      // filled, so _bonusPackImages needs at least three entries.
      BonusSetData setData = _bonusesSetup.BonusesSetData.Random(1);
      _bonusPackImages[0].sprite = bonusesData[setData.BonusSetItem1.BonusNumber].BonusImage;
      _bonusPackImages[1].sprite = bonusesData[setData.BonusSetItem2.BonusNumber].BonusImage;
      _bonusPackImages[2].sprite = bonusesData[setData.BonusSetItem3.BonusNumber].BonusImage;
    }

    public void SetCallbacks(Action<ChestType> onOpenClicked, Action<ChestType> onBuyClicked) {
      _onBuyClicked = onBuyClicked;
      _onOpenClicked = onOpenClicked;
    }

    /// <summary>
    /// A positive count shows the open button and the state views. Zero shows the buy button. A
    /// negative count hides both buttons.
    /// </summary>
    public void SetCount(long count) {
      _count = count;
      _countText.SetExactText(count.ToString());
      foreach (IChestStateView view in _stateViews) {
        view.SetActive(count > 0);
      }
      _openButton.gameObject.SetActive(count > 0);
      _buyButton.gameObject.SetActive(count == 0);
    } 
    
    public ChestType Type => _type;
    public bool Active => _count > 0;
    
  }
}
