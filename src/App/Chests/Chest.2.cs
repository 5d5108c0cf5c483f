using System;
using UnityEngine;

namespace Mafia.App.Chests
{
    /// <summary>
    /// One chest type from ChestsSetup. The chance values are fractions from 0 to 1 and are shown
    /// as percentages in the list.
    /// </summary>
    [Serializable]
    public class Chest
    {
        #region Variables

        [SerializeField]
        private ChestType _type;

        [SerializeField]
        private string _titleKey;
        
        [SerializeField]
        private int _itemsCount;
        
        [SerializeField]
        private float _moneyChance;

        /// <summary>
        /// The money reward is given as minutes of income, between this minimum and
        /// MaxMoneyTimeMinutes.
        /// </summary>
        [SerializeField]
        private long _minMoneyTimeMinutes;
        
        [SerializeField]
        private long _maxMoneyTimeMinutes;

        [SerializeField]
        private float _diamondsChance;

        /// <summary>
        /// Diamonds are drawn between MinDiamonds and MaxDiamonds.
        /// </summary>
        [SerializeField]
        private long _minDiamonds;
        
        [SerializeField]
        private long _maxDiamonds;
        
        [SerializeField]
        private float _bonusChance;

        [SerializeField]
        private float _bonusesSetChance;

        #endregion Variables

        #region Properties

        public ChestType Type
        {
            get { return _type; }
        }

        public string TitleKey
        {
            get { return _titleKey; }
        }

        public int ItemsCount
        {
            get { return _itemsCount; }
        }

        public float MoneyChance
        {
            get { return _moneyChance; }
        }

        public long MinMoneyTimeMinutes
        {
            get { return _minMoneyTimeMinutes; }
        }

        public long MaxMoneyTimeMinutes
        {
            get { return _maxMoneyTimeMinutes; }
        }

        public float DiamondsChance
        {
            get { return _diamondsChance; }
        }

        public long MinDiamonds
        {
            get { return _minDiamonds; }
        }

        public long MaxDiamonds
        {
            get { return _maxDiamonds; }
        }

        public float BonusChance
        {
            get { return _bonusChance; }
        }

        public float BonusesSetChance
        {
            get { return _bonusesSetChance; }
        }

        #endregion Properties
    }
}
