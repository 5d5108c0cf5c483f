/*
 * Holds one reward's serialized amounts, which the Unity inspector or code fills through the
 * properties, and sorts the reward into a PrizeType by which amounts are set. The views and the
 * dialog read these values to choose an icon and the diamonds announcement.
 */
using System;
using Mafia.App.PremShop;
using UnityEngine;

namespace Mafia.App.Ui.Prizes
{
    [Serializable]
    public class PrizeItem
    {
        [SerializeField] private long _diamondsCount;
        [SerializeField] private double _moneyCountMinutes;
        /// <summary>
        /// Starts empty so the Length checks in GetType and PackPrizeView work on a new instance.
        /// </summary>
        [SerializeField] private int[] _bonusNumbers = new int[0];
        [SerializeField] private long _bonusesCount;
        [SerializeField] private long _durationDivider;
        [SerializeField] private PremPurchaseType _premPurchaseType;
        [SerializeField] private int _bronzeChestsCount;
        [SerializeField] private int _goldChestsCount;
        [SerializeField] private int _platinumChestsCount;
        [SerializeField] private string _image;

        public String Image
        {
            get => _image;
            set => _image = value;
        }

        /// <summary>
        /// On a PrizeItem reference this method hides object.GetType and returns the prize
        /// category; through an object reference the runtime type is returned.
        /// </summary>
        public PrizeType GetType()
        {
            // && binds tighter than ||, so PACK means diamonds with any bonus, two or more
            // bonuses, any chest, or any money; e.g. 5 diamonds with bonuses [4] is PACK, while 5
            // diamonds alone is DIAMONDS.
            if (DiamondsCount > 0 && BonusNumbers.Length > 0
                || BonusNumbers.Length > 1
                || _bronzeChestsCount > 0
                || _goldChestsCount > 0
                || _platinumChestsCount > 0
                || _moneyCountMinutes > 0)
            {
                return PrizeType.PACK;
            }

            if (DiamondsCount > 0)
            {
                return PrizeType.DIAMONDS;
            }

            if (BonusNumbers.Length == 1)
            {
                return PrizeType.BONUS;
            }

            // Checked last, so a premium type combined with diamonds or a single bonus is classed
            // by those instead; Image, BonusesCount and DurationDivider never affect the result.
            if (PremPurchaseType != PremPurchaseType.NONE)
            {
                return PrizeType.PREM;
            }

            return PrizeType.NONE;
        }

        public long DiamondsCount
        {
            get => _diamondsCount;
            set => _diamondsCount = value;
        }

        public double MoneyCountMinutes
        {
            get => _moneyCountMinutes;
            set => _moneyCountMinutes = value;
        }

        public int[] BonusNumbers
        {
            get => _bonusNumbers;
            set => _bonusNumbers = value;
        }
        
        public long BonusesCount
        {
            get => _bonusesCount;
            set => _bonusesCount = value;
        }
        
        public long DurationDivider
        {
            get => _durationDivider;
            set => _durationDivider = value;
        }

        public PremPurchaseType PremPurchaseType
        {
            get => _premPurchaseType;
            set => _premPurchaseType = value;
        }
        
        public int BronzeChestsCount
        {
            get => _bronzeChestsCount;
            set => _bronzeChestsCount = value;
        }
        
        public int GoldChestsCount
        {
            get => _goldChestsCount;
            set => _goldChestsCount = value;
        }

        public int PlatinumChestsCount
        {
            get => _platinumChestsCount;
            set => _platinumChestsCount = value;
        }

        public override string ToString()
        {
            // base.ToString gives the type name, and the bonus numbers are joined with commas.
            return base.ToString()
                   + "\n_diamondsCount : " + _diamondsCount
                   + "; _moneyCountMinutes : " + _moneyCountMinutes
                   + "; _bonusNumbers : " + string.Join(", ", _bonusNumbers)
                   + "; _bonusesCount : " + _bonusesCount
                   + "; _durationDivider : " + _durationDivider
                   + "; _premPurchaseType : " + _premPurchaseType
                   + "; _bronzeChestsCount : " + _bronzeChestsCount
                   + "; _goldChestsCount : " + _goldChestsCount
                   + "; _platinumChestsCount : " + _platinumChestsCount
                   + "; _image : " + _image
                   + "; ";
        }
    }
}
