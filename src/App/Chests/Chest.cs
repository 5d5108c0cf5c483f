/*
 * Serializable settings for one chest type, filled in the Unity inspector. They give its title
 * key, its item count, the chance of each reward kind and the min and max bounds for money time
 * and diamonds. The fields are read-only through properties.
 */
using System;
using Mafia.App.Ui.Prizes;
using UnityEngine;
using Random = System.Random;

namespace Mafia.App.Chests {

  [Serializable]
  public class Chest {
    
    [SerializeField] private ChestType _type;
    [SerializeField] private string _titleKey;
    [SerializeField] private int _itemsCount;
    
    /// <summary>
    /// Chances are fractions. ChestListItemView shows them with P0 formatting, so 0.35 appears as
    /// "35%".
    /// </summary>
    [SerializeField] private float _moneyChance;
    /// <summary>
    /// Money rewards are bounded by minutes of time, not by a fixed amount.
    /// </summary>
    [SerializeField] private long _minMoneyTimeMinutes;
    [SerializeField] private long _maxMoneyTimeMinutes;
    
    [SerializeField] private float _diamondsChance;
    [SerializeField] private long _minDiamonds;
    [SerializeField] private long _maxDiamonds;
    
    [SerializeField] private float _bonusChance;
    [SerializeField] private float _bonusesSetChance;

    public ChestType Type => _type;
    public string TitleKey => _titleKey;
    public int ItemsCount => _itemsCount;

    public float MoneyChance => _moneyChance;
    public long MinMoneyTimeMinutes => _minMoneyTimeMinutes;
    public long MaxMoneyTimeMinutes => _maxMoneyTimeMinutes;

    public float DiamondsChance => _diamondsChance;
    public long MinDiamonds => _minDiamonds;
    public long MaxDiamonds => _maxDiamonds;

    public float BonusChance => _bonusChance;
    public float BonusesSetChance => _bonusesSetChance;
    
  }

}
